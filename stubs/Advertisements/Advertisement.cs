// Stand-in for Unity Ads (legacy API): nothing is shown; an ad "plays" and reports NextResult to its callback at once.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static ShowResult NextResult = ShowResult.Finished;
        public static bool Ready = true;
        public static int ShowCount;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized && Ready;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                ShowCount++;
                result = NextResult;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
