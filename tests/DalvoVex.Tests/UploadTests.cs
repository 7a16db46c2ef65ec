/*
 * Runs EventTracker upload cycles against the test server that SdkTest configures, and checks what
 * gets posted. The first test checks timing: a TPStashEvent uploads only once upload_interval has
 * passed. The second checks that pending statistics are uploaded on their own and marked sent. The
 * third checks that consecutive failed uploads up to upload_fail_limit stop further uploads.
 * Received returns every body posted so far, so counts grow through a test.
 */
using System.Threading;
using DalvoVex.Api;
using Xunit;

namespace DalvoVex.Tests
{
    public class UploadTests : SdkTest
    {
        /// <summary>
        /// One upload cycle, as a due TPStashEvent starts it.
        /// </summary>
        private static void Send(EventTracker tracker)
        {
            // Passes both the millisecond and the plain unique timestamp, as the tracker's
            // deferred send takes both.
            tracker.SendDeferredEvents(SyncTimeHelper.GetUniqueTimestampMs(), SyncTimeHelper.GetUniqueTimestamp());
        }

        [Fact]
        public void DueTPStashEventUploadsTheNewEventsOnce()
        {
            ServeConfig(upload_interval: 1);
            TPStashEvent stash = new TPStashEvent();
            // Constructing a TPStashEvent already records a nonzero check time, which later waits
            // are measured from.
            int firstCheck = stash.Tracker.LastSentTimestamp;
            Assert.NotEqual(0, firstCheck);
            stash.Join("p1");
            Frames();

            // A second TPStashEvent inside the interval sends nothing.
            new TPStashEvent();
            Assert.Empty(Received());

            // Polls until the timestamp passes firstCheck + 1, so the one-unit interval has surely
            // elapsed.
            while (SyncTimeHelper.GetUniqueTimestamp() <= firstCheck + 1)
            {
                Thread.Sleep(50);
            }
            new TPStashEvent();
            string[] received = Received();
            Assert.Single(received);
            Assert.Matches("^\\[\\{\"created_msec\":\\d+,\"name\":\"user_joined\",\"data\":\\{\"player_uuid\":\"p1\"\\}\\},.*\"user_created\".*\"character_created\".*\\]$", received[0]);

            stash.LoginApp("p1", "2.0");
            // Only the event added since the last upload is sent, so the second body holds just
            // user_created with its app_version.
            Send(stash.Tracker);
            received = Received();
            Assert.Equal(2, received.Length);
            Assert.Matches("^\\[\\{\"created_msec\":\\d+,\"name\":\"user_created\",\"data\":\\{\"player_uuid\":\"p1\",\"app_version\":\"2.0\"\\}\\}\\]$", received[1]);
        }

        [Fact]
        public void WithNoNewEventsThePendingStatisticsAreUploadedAndMarkedSent()
        {
            ServeConfig();
            EventTracker tracker = new TPStashEvent().Tracker;
            Frames();
            tracker.Sender.SaveStatistic("p1", 5, "view", null);

            Send(tracker);
            Assert.Matches("^\\[\\{\"player_slug\":\"p1\",\"target_id\":5,\"type\":\"view\",\"value\":null,\"created\":\\d+\\}\\]$", Assert.Single(Received()));
            // A successful upload flips the statistic's sent column to 1.
            Assert.Equal(new[] { "1" }, Rows("SELECT sent FROM statistics"));

            Send(tracker);
            // With nothing new and the statistic already sent, no second body is posted.
            Assert.Single(Received());
        }

        [Fact]
        public void UploadFailLimitFailuresInARowPauseUploads()
        {
            ServeConfig(upload_fail_limit: 3);
            Serve("upload.json", "{\"status\":500,\"reason\":\"down\"}");
            TPStashEvent stash = new TPStashEvent();
            EventTracker tracker = stash.Tracker;
            stash.Join("p1");
            Frames();

            string served = TPSettings.serverUrl;
            // The first attempt fails without reaching the server; the next two reach it but get
            // status 500.
            NoServer();
            Send(tracker);
            TPSettings.serverUrl = served;
            Send(tracker);
            Assert.True(tracker.Sender.isUploadAllowed);
            // After two failures uploads stay allowed and no last-upload timestamp is recorded.
            Assert.Equal("", tracker.Sender.Transport.GetLastUploadTimestamp());

            Send(tracker);
            // The third failure reaches the limit of 3; only two bodies arrived, because the
            // serverless attempt never did.
            Assert.Equal(2, Received().Length);
            Assert.False(tracker.Sender.isUploadAllowed);
            Assert.NotEqual("", tracker.Sender.Transport.GetLastUploadTimestamp());

            Send(tracker);
            // Once paused, a further cycle posts nothing.
            Assert.Equal(2, Received().Length);
        }
    }
}
