// Stand-in for UnityEngine.SocialPlatforms.UserScope: whose scores a leaderboard shows.
namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global,
        FriendsOnly
    }
}
