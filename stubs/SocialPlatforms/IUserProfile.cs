// Stand-in for UnityEngine.SocialPlatforms.IUserProfile: a player of a social platform.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }
}
