// Stand-in for iOS Native's GK_ScoreCollection: loaded scores by rank.
using System.Collections.Generic;

public class GK_ScoreCollection
{
    public Dictionary<int, GK_Score> TodayScores = new Dictionary<int, GK_Score>();
}
