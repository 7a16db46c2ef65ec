/*
 * Checks how settings served as remote_config.json are applied to TPSettings and how they switch
 * uploads on and off. A new TPStashEvent starts a fetch and the frames complete it. Refetch forces
 * another fetch on an existing tracker; the later fetches in these tests take effect despite the
 * 600-second interval.
 */
using DalvoVex.Api;
using Xunit;

namespace DalvoVex.Tests
{
    public class RemoteConfigTests : SdkTest
    {
        private static void Refetch(EventTracker tracker)
        {
            tracker.RequestRemoteConfig();
            Frames();
        }

        [Fact]
        public void NewTPStashEventAppliesTheRemoteSettingsOnceAnInterval()
        {
            ServeConfig(upload_interval: 5, upload_random_diff: 0);
            RequestSender sender = new TPStashEvent().Tracker.Sender;
            Assert.True(sender.isFetchingConfig);
            Frames();
            // With a zero spread, the interval comes out at exactly 5; the other values are the
            // fixed ones ServeConfig always writes.
            Assert.Equal((5, 0, 3, 2, 600, 7, 8L, 9L), (TPSettings.deferredSendIntervalSec, TPSettings.uploadRandomDiff, TPSettings.uploadFailLimit,
                TPSettings.pauseUploadForHour, TPSettings.getRemoteConfigInterval, TPSettings.uploadRowsLimit, TPSettings.offline_limit, TPSettings.bot_limit));
            Assert.True(sender.isUploadAllowed);
            Assert.False(sender.isFetchingConfig);

            ServeConfig(upload_fail_limit: 9);
            // Within the 600-second interval just received, a new instance does not apply the new
            // file, so the fail limit stays 3.
            new TPStashEvent();
            Frames();
            Assert.Equal(3, TPSettings.uploadFailLimit);
        }

        [Fact]
        public void ZeroUploadIntervalTakesTheDefaultIntervalAndSpread()
        {
            ServeConfig(upload_interval: 0, upload_random_diff: 5);
            new TPStashEvent();
            Frames();
            // A zero interval brings back the defaults: the served spread of 5 is replaced by 30,
            // and the interval lands between 60 and 90.
            Assert.Equal(30, TPSettings.uploadRandomDiff);
            Assert.InRange(TPSettings.deferredSendIntervalSec, 60, 90);
        }

        [Fact]
        public void FailedOrInactiveSettingsKeepUploadsOff()
        {
            ServeConfig();
            EventTracker tracker = new TPStashEvent().Tracker;
            RequestSender sender = tracker.Sender;
            Frames();
            Assert.True(sender.isUploadAllowed);

            ServeConfig(is_active: false);
            Refetch(tracker);
            Assert.True(sender.isEnabled);
            // An inactive answer leaves the sender enabled but stops uploads.
            Assert.False(sender.isUploadAllowed);

            ServeConfig();
            Refetch(tracker);
            Assert.True(sender.isUploadAllowed);
            // Saved because NoServer replaces the URL, and the 500 case below needs the server
            // again.
            string served = TPSettings.serverUrl;
            NoServer();
            Refetch(tracker);
            Assert.True(sender.isEnabled);
            Assert.False(sender.isUploadAllowed);
            Assert.False(sender.isFetchingConfig);

            TPSettings.serverUrl = served;
            ServeConfig(status: 500);
            Refetch(tracker);
            // An error status from a reachable server disables the sender, while an unreachable
            // server only stops uploads.
            Assert.False(sender.isEnabled);
            Assert.False(sender.isFetchingConfig);
        }

        [Fact]
        public void UploadPauseHoldsUntilPauseUploadForHourHasPassed()
        {
            ServeConfig();
            TPSettings.lastRemoteConfigCheckTimestamp = (int)SyncTimeHelper.GetUniqueTimestamp();
            EventTracker tracker = new TPStashEvent().Tracker;
            long now = SyncTimeHelper.GetUniqueTimestamp();

            // With pause_upload_for_hour served as 2, a pause that began 60 seconds short of 7200
            // seconds ago still holds.
            tracker.Sender.Transport.PauseUpload(now - 2 * 3600 + 60);
            Refetch(tracker);
            Assert.False(tracker.Sender.isUploadAllowed);

            tracker.Sender.Transport.PauseUpload(now - 2 * 3600);
            Refetch(tracker);
            // At exactly 7200 seconds the pause ends, uploads resume and the last upload timestamp
            // is cleared to an empty string.
            Assert.True(tracker.Sender.isUploadAllowed);
            Assert.Equal("", tracker.Sender.Transport.GetLastUploadTimestamp());
        }
    }
}
