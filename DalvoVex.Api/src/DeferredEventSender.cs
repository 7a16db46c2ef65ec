/*
 * Sends an EventTracker's deferred events no more often than a configured interval, and asks the
 * tracker for remote configuration once the last check is older than its own interval. The
 * constructor chooses the tracker: either one shared static instance from the settings or a
 * private one. SendIfDue asks IsSendDue first and only then hands two SyncTimeHelper timestamps to
 * the tracker. Errors in either step are logged together with the exception text and are not
 * rethrown.
 */
using System;

public class DeferredEventSender
{
    /// <summary>
    /// When useStaticTP is set, this is the same object for every sender, so LastSentTimestamp and
    /// the pending-request state are shared between them.
    /// </summary>
    public EventTracker Tracker;
    /// <summary>
    /// Seconds taken from SyncTimeHelper's millisecond timestamp. IsSendDue overwrites it on every
    /// call, and the value is only compared while nothing has been sent yet.
    /// </summary>
    public int LastCheckSeconds;

    public DeferredEventSender()
    {
        if (DalvoVex.TPSettings.useStaticTP)
        {
            // The shared tracker is created on first use, and later senders reuse it.
            if (DalvoVex.TPSettings.staticTP == null)
                DalvoVex.TPSettings.staticTP = new EventTracker();
            this.Tracker = DalvoVex.TPSettings.staticTP;
        }
        else
            this.Tracker = new EventTracker();
    }

    public void SendIfDue()
    {
        if (!this.IsSendDue())
            return;
        try
        {
            // Both timestamps are read just before the call, and the tracker receives them as they
            // are.
            long uniqueTimestampMs = SyncTimeHelper.GetUniqueTimestampMs();
            long uniqueTimestamp = SyncTimeHelper.GetUniqueTimestamp();
            this.Tracker.SendDeferredEvents(uniqueTimestampMs, uniqueTimestamp);
        }
        catch (Exception ex)
        {
            SyncTimeHelper.LogError(RsaStringDecryptor.DecryptString(new byte[128]
            {
        157,
        108,
        71,
        42,
        64,
        143,
        69,
        131,
        96,
        184,
        131,
        165,
        159,
        83,
        250,
        62,
        105,
        62,
        210,
        222,
        81,
        127,
        230,
        115,
        184,
        235,
        249,
        37,
        243,
        40,
        15,
        141,
        188,
        122,
        208,
        20,
        167,
        254,
        237,
        160,
        15,
        206,
        166,
        29,
        241,
        19,
        158,
        199,
        168,
        252,
        88,
        206,
        83,
        33,
        93,
        151,
        149,
        90,
        166,
        201,
        151,
        145,
        180,
        133,
        232,
        39,
        85,
        242,
        219,
        141,
        231,
        213,
        173,
        43,
        100,
        197,
        52,
        159,
        138,
        237,
        45,
        248,
        179,
        157,
        121,
        231,
        141,
        56,
        47,
        106,
        55,
        191,
        5,
        205,
        177,
        238,
        105,
        173,
        36,
        254,
        224,
        107,
        41,
        82,
        0,
        194,
        93,
        64,
        231,
        39,
        52,
        224,
        35,
        220,
        160,
        88,
        213,
        211,
        63,
        171,
        197,
        134,
        142,
        174,
        118,
        50,
        174,
        192
            }, false) + ex.ToString());
        }
    }

    public void RefreshRemoteConfigIfStale()
    {
        // All three checks must pass before a request is made. Remote config must be enabled,
        // strictly more than the interval must have passed, and no request may still be pending.
        // For example, with the last check at 1000 and an interval of 60, second 1060 returns
        // early and second 1061 requests. The pending check keeps repeated calls from sending
        // duplicate requests.
        if (!this.Tracker.IsRemoteConfigEnabled || (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - DalvoVex.TPSettings.lastRemoteConfigCheckTimestamp <= DalvoVex.TPSettings.getRemoteConfigInterval || this.Tracker.IsRemoteConfigRequestPending)
            return;
        this.Tracker.RequestRemoteConfig();
    }

    private bool IsSendDue()
    {
        try
        {
            long nowMsec = SyncTimeHelper.GetUniqueTimestampMs();
            int previousCheckSeconds = this.LastCheckSeconds;
            // The previous value is saved before this update, so the comparison below measures the
            // gap since the last check rather than zero.
            this.LastCheckSeconds = (int)(nowMsec / 1000L);
            // The current time is read from DateTime.UtcNow here, while LastCheckSeconds above
            // comes from SyncTimeHelper.
            int nowSeconds = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            // A zero or negative interval is raised to 1 in the settings themselves, so the
            // correction persists for every sender that reads them.
            if (DalvoVex.TPSettings.deferredSendIntervalSec < 1)
                DalvoVex.TPSettings.deferredSendIntervalSec = 1;
            int deferredSendIntervalSec = DalvoVex.TPSettings.deferredSendIntervalSec;
            // If something has been sent, a send is due only once strictly more than the interval
            // has passed since it. For example, last send at 100 with a 5-second interval is first
            // due at 106, not 105. Before any send (LastSentTimestamp is 0), the current seconds
            // are compared with the previous check's LastCheckSeconds instead, so a fresh sender
            // (no previous check, 0) is due at once.
            return this.Tracker.LastSentTimestamp != 0 ? this.Tracker.LastSentTimestamp + deferredSendIntervalSec < nowSeconds : nowSeconds - previousCheckSeconds > deferredSendIntervalSec;
        }
        catch (Exception ex)
        {
            SyncTimeHelper.LogError(RsaStringDecryptor.DecryptString(new byte[128]
            {
        108,
        70,
        183,
        194,
        79,
        20,
        159,
        30,
        250,
        155,
        196,
        93,
        31,
        88,
        79,
        88,
        80,
        23,
        135,
        206,
        187,
        143,
        254,
        11,
        216,
        68,
        50,
        253,
        173,
        105,
        128,
        232,
        32,
        143,
        217,
        255,
        76,
        134,
        202,
        144,
        118,
        41,
        57,
        30,
        126,
        17,
        23,
        54,
        164,
        25,
        178,
        185,
        130,
        247,
        94,
        151,
        162,
        137,
        211,
        171,
        174,
        69,
        85,
        132,
        122,
        101,
        168,
        229,
        232,
        177,
        232,
        159,
        11,
        26,
        16,
        246,
        156,
        8,
        159,
        54,
        174,
        9,
        19,
        145,
        31,
        144,
        125,
        217,
        39,
        174,
        182,
        198,
        89,
        182,
        37,
        74,
        222,
        208,
        20,
        76,
        197,
        45,
        151,
        172,
        94,
        194,
        27,
        214,
        255,
        64,
        122,
        120,
        100,
        3,
        56,
        70,
        223,
        142,
        106,
        47,
        20,
        55,
        130,
        241,
        109,
        80,
        178,
        170
            }, false) + ex.ToString());
            // If the check fails, no send is due, and SendIfDue then does nothing.
            return false;
        }
    }
}
