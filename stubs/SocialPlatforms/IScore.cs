// Stand-in for UnityEngine.SocialPlatforms.IScore: a score on a leaderboard.
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }
    }
}
