/// <summary>
/// One challenge: its key, goal, reward and progress. It is done once Progress reaches Goal.
/// </summary>
public class Challenge
{
    public string Key;
    public int Goal;
    public int Reward;
    public int Progress;
    public int RunStartProgress;

    public bool IsDone { get { return Progress >= Goal; } }
}
