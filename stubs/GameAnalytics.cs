// Stand-in for the GameAnalytics SDK, an analytics service that cannot be reached here: an event
// is written to the log instead of being sent.
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined, Start, Complete, Fail
    }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            UnityEngine.Debug.Log("GameAnalytics progression " + status + ": " + progression01 + ":" + progression02 + ":" + progression03 + " score " + score);
        }
    }
}
