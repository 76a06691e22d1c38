// Stands in for the Unity engine: the social platform API, whose namespace the game imports and takes nothing from; UserState keeps the namespace in being.
namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
