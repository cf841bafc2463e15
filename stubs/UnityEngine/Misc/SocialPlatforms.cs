// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: src only names it (NetCloth.cs), so one
// empty interface keeps the namespace in existence.
namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard { }
}
