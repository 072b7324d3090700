// Stand-in for iOS Native's GameCenterManager: Game Center's leaderboard service (no Game Center here).
using System;

public class GameCenterManager
{
    public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
}
