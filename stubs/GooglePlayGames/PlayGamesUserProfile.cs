// Stand-in for Google Play Games' PlayGamesUserProfile: a known player.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        public PlayGamesUserProfile(string displayName, string playerId)
        {
            userName = displayName;
            id = playerId;
        }

        public string id { get; private set; }
        public string userName { get; private set; }
    }
}
