namespace DalvoVex
{
    /// <summary>
    /// The SDK's settings. The remote settings overwrite the upload ones; serverUrl and dbPath are
    /// set by the game. offline_limit, bot_limit and uploadRowsLimit are only kept.
    /// </summary>
    public static class TPSettings
    {
        public static bool autoUpload = true;

        public static bool useStaticTP = true;

        public static EventTracker staticTP;

        public static int deferredSendIntervalSec = DalvoVexSettings.DeferredSendIntervalSec;

        public static int uploadRandomDiff = DalvoVexSettings.DeferredSendIntervalSec / 2;

        public static int getRemoteConfigInterval = 3600;

        public static int lastRemoteConfigCheckTimestamp = 0;

        public static long offline_limit = 0;

        public static long bot_limit = 0;

        public static int uploadFailLimit = 3;

        public static int pauseUploadForHour = 1;

        public static int uploadRowsLimit = 0;

        public static string serverUrl = "http://localhost:5080";

        public static string dbPath = "dalvovex.db";
    }
}
