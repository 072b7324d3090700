// The day's daily challenge result.
public class DailyChallengeData
{
    public int Score;
    public int StarCount;
}
