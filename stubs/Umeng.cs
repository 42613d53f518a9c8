// Stand-in for Umeng's analytics SDK, which can't be had here: it prints what the game reports.
namespace Umeng
{
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            UnityEngine.Debug.Log("[analytics] start " + appKey + " " + channelId);
        }
    }
}
