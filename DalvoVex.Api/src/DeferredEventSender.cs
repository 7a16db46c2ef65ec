using System;

/// <summary>
/// Decides when stored play events are sent and when the remote settings are re-fetched. All
/// failures are logged rather than raised.
/// </summary>
public class DeferredEventSender
{
    public EventTracker Tracker;
    public int LastCheckSeconds;

    public DeferredEventSender()
    {
        // With useStaticTP, every sender shares one tracker kept in the settings. It is created by
        // the first sender that finds it missing, so all senders then see the same
        // LastSentTimestamp and pending-request state.
        if (DalvoVex.TPSettings.useStaticTP)
        {
            if (DalvoVex.TPSettings.staticTP == null)
                DalvoVex.TPSettings.staticTP = new EventTracker();
            this.Tracker = DalvoVex.TPSettings.staticTP;
        }
        else
            this.Tracker = new EventTracker();
    }

    /// <summary>
    /// Sends the stored events only when IsSendDue allows it. Any exception from the send itself is
    /// caught here.
    /// </summary>
    public void SendIfDue()
    {
        if (!this.IsSendDue())
            return;
        try
        {
            // Both timestamps are taken just before sending, so the deferred events are stamped
            // with the moment of sending rather than the moment of the check.
            long uniqueTimestampMs = SyncTimeHelper.GetUniqueTimestampMs();
            long uniqueTimestamp = SyncTimeHelper.GetUniqueTimestamp();
            this.Tracker.SendDeferredEvents(uniqueTimestampMs, uniqueTimestamp);
        }
        catch (Exception ex)
        {
            // A failed send is logged and not raised, so callers can run SendIfDue each frame
            // without guarding it.
            SyncTimeHelper.LogError(RsaStringDecryptor.DecryptString(new byte[128]
            {
        (byte) 157,
        (byte) 108,
        (byte) 71,
        (byte) 42,
        (byte) 64,
        (byte) 143,
        (byte) 69,
        (byte) 131,
        (byte) 96,
        (byte) 184,
        (byte) 131,
        (byte) 165,
        (byte) 159,
        (byte) 83,
        (byte) 250,
        (byte) 62,
        (byte) 105,
        (byte) 62,
        (byte) 210,
        (byte) 222,
        (byte) 81,
        (byte) 127,
        (byte) 230,
        (byte) 115,
        (byte) 184,
        (byte) 235,
        (byte) 249,
        (byte) 37,
        (byte) 243,
        (byte) 40,
        (byte) 15,
        (byte) 141,
        (byte) 188,
        (byte) 122,
        (byte) 208,
        (byte) 20,
        (byte) 167,
        (byte) 254,
        (byte) 237,
        (byte) 160,
        (byte) 15,
        (byte) 206,
        (byte) 166,
        (byte) 29,
        (byte) 241,
        (byte) 19,
        (byte) 158,
        (byte) 199,
        (byte) 168,
        (byte) 252,
        (byte) 88,
        (byte) 206,
        (byte) 83,
        (byte) 33,
        (byte) 93,
        (byte) 151,
        (byte) 149,
        (byte) 90,
        (byte) 166,
        (byte) 201,
        (byte) 151,
        (byte) 145,
        (byte) 180,
        (byte) 133,
        (byte) 232,
        (byte) 39,
        (byte) 85,
        (byte) 242,
        (byte) 219,
        (byte) 141,
        (byte) 231,
        (byte) 213,
        (byte) 173,
        (byte) 43,
        (byte) 100,
        (byte) 197,
        (byte) 52,
        (byte) 159,
        (byte) 138,
        (byte) 237,
        (byte) 45,
        (byte) 248,
        (byte) 179,
        (byte) 157,
        (byte) 121,
        (byte) 231,
        (byte) 141,
        (byte) 56,
        (byte) 47,
        (byte) 106,
        (byte) 55,
        (byte) 191,
        (byte) 5,
        (byte) 205,
        (byte) 177,
        (byte) 238,
        (byte) 105,
        (byte) 173,
        (byte) 36,
        (byte) 254,
        (byte) 224,
        (byte) 107,
        (byte) 41,
        (byte) 82,
        (byte) 0,
        (byte) 194,
        (byte) 93,
        (byte) 64,
        (byte) 231,
        (byte) 39,
        (byte) 52,
        (byte) 224,
        (byte) 35,
        (byte) 220,
        (byte) 160,
        (byte) 88,
        (byte) 213,
        (byte) 211,
        (byte) 63,
        (byte) 171,
        (byte) 197,
        (byte) 134,
        (byte) 142,
        (byte) 174,
        (byte) 118,
        (byte) 50,
        (byte) 174,
        (byte) 192
            }, false) + ex.ToString());
        }
    }

    public void RefreshRemoteConfigIfStale()
    {
        // A refresh happens only when remote config is enabled, no request is already pending, and
        // strictly more than the configured interval has elapsed since the last check. Both sides
        // of the comparison are whole Unix seconds.
        if (!this.Tracker.IsRemoteConfigEnabled || (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - DalvoVex.TPSettings.lastRemoteConfigCheckTimestamp <= DalvoVex.TPSettings.getRemoteConfigInterval || this.Tracker.IsRemoteConfigRequestPending)
            return;
        this.Tracker.RequestRemoteConfig();
    }

    private bool IsSendDue()
    {
        try
        {
            long num1 = SyncTimeHelper.GetUniqueTimestampMs();
            int previousCheckSeconds = this.LastCheckSeconds;
            // LastCheckSeconds is updated on every check, whether or not a send turns out to be
            // due.
            this.LastCheckSeconds = (int)(num1 / 1000L);
            int num2 = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            // The interval is clamped to at least one second. The clamp is written back into the
            // shared settings, so every later reader sees the corrected value too.
            if (DalvoVex.TPSettings.deferredSendIntervalSec < 1)
                DalvoVex.TPSettings.deferredSendIntervalSec = 1;
            int deferredSendIntervalSec = DalvoVex.TPSettings.deferredSendIntervalSec;
            // If something has been sent, a send is due only once strictly more than the interval
            // has passed since it. For example, last send at 100 with a 5-second interval is first
            // due at 106, not 105. Before any send (LastSentTimestamp is 0), the current seconds
            // are compared with the previous check's LastCheckSeconds instead, so a fresh sender
            // (no previous check, 0) is due at once.
            return this.Tracker.LastSentTimestamp != 0 ? this.Tracker.LastSentTimestamp + deferredSendIntervalSec < num2 : num2 - previousCheckSeconds > deferredSendIntervalSec;
        }
        catch (Exception ex)
        {
            // A failure while checking is logged and treated as not due, so a broken check never
            // triggers a send.
            SyncTimeHelper.LogError(RsaStringDecryptor.DecryptString(new byte[128]
            {
        (byte) 108,
        (byte) 70,
        (byte) 183,
        (byte) 194,
        (byte) 79,
        (byte) 20,
        (byte) 159,
        (byte) 30,
        (byte) 250,
        (byte) 155,
        (byte) 196,
        (byte) 93,
        (byte) 31,
        (byte) 88,
        (byte) 79,
        (byte) 88,
        (byte) 80,
        (byte) 23,
        (byte) 135,
        (byte) 206,
        (byte) 187,
        (byte) 143,
        (byte) 254,
        (byte) 11,
        (byte) 216,
        (byte) 68,
        (byte) 50,
        (byte) 253,
        (byte) 173,
        (byte) 105,
        (byte) 128,
        (byte) 232,
        (byte) 32,
        (byte) 143,
        (byte) 217,
        (byte) 255,
        (byte) 76,
        (byte) 134,
        (byte) 202,
        (byte) 144,
        (byte) 118,
        (byte) 41,
        (byte) 57,
        (byte) 30,
        (byte) 126,
        (byte) 17,
        (byte) 23,
        (byte) 54,
        (byte) 164,
        (byte) 25,
        (byte) 178,
        (byte) 185,
        (byte) 130,
        (byte) 247,
        (byte) 94,
        (byte) 151,
        (byte) 162,
        (byte) 137,
        (byte) 211,
        (byte) 171,
        (byte) 174,
        (byte) 69,
        (byte) 85,
        (byte) 132,
        (byte) 122,
        (byte) 101,
        (byte) 168,
        (byte) 229,
        (byte) 232,
        (byte) 177,
        (byte) 232,
        (byte) 159,
        (byte) 11,
        (byte) 26,
        (byte) 16,
        (byte) 246,
        (byte) 156,
        (byte) 8,
        (byte) 159,
        (byte) 54,
        (byte) 174,
        (byte) 9,
        (byte) 19,
        (byte) 145,
        (byte) 31,
        (byte) 144,
        (byte) 125,
        (byte) 217,
        (byte) 39,
        (byte) 174,
        (byte) 182,
        (byte) 198,
        (byte) 89,
        (byte) 182,
        (byte) 37,
        (byte) 74,
        (byte) 222,
        (byte) 208,
        (byte) 20,
        (byte) 76,
        (byte) 197,
        (byte) 45,
        (byte) 151,
        (byte) 172,
        (byte) 94,
        (byte) 194,
        (byte) 27,
        (byte) 214,
        (byte) 255,
        (byte) 64,
        (byte) 122,
        (byte) 120,
        (byte) 100,
        (byte) 3,
        (byte) 56,
        (byte) 70,
        (byte) 223,
        (byte) 142,
        (byte) 106,
        (byte) 47,
        (byte) 20,
        (byte) 55,
        (byte) 130,
        (byte) 241,
        (byte) 109,
        (byte) 80,
        (byte) 178,
        (byte) 170
            }, false) + ex.ToString());
            return false;
        }
    }
}
