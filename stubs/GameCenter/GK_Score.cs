// Stand-in for iOS Native's GK_Score: one Game Center score.
public class GK_Score
{
    public long LongScore;
    public int Rank;
    public string PlayerId;
    public GK_Player Player;
}
