using DalvoVex;
using Proyecto26;

/// <summary>
/// Posts an upload to the game's server. A run of TPSettings.uploadFailLimit failed uploads puts
/// an upload pause on record and stops uploads until the remote settings lift it.
/// </summary>
public class ApiClient
{
    private readonly RequestSender owner;

    private int failures;

    public ApiClient(RequestSender owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// On success, pending statistics are marked sent, or an event window is marked uploaded up to
    /// nowMsec. Either way the sender is free again afterwards.
    /// </summary>
    public void SendBigJson(string bigJson, long nowMsec, bool isPending)
    {
        RestClient.Post<TPManifestContainer>(TPSettings.serverUrl + "/upload", bigJson)
            .Then(response =>
            {
                if (response.status == 500)
                {
                    Fail(nowMsec, response.reason);
                    return;
                }
                if (isPending)
                {
                    owner.Transport.MarkStatisticsSent();
                }
                else
                {
                    owner.Transport.SetLastSyncTimestamp(nowMsec);
                }
                failures = 0;
                owner.IsBusy = false;
            })
            .Catch(e => Fail(nowMsec, e.Message));
    }

    private void Fail(long nowMsec, string reason)
    {
        failures++;
        SyncTimeHelper.DebugLog("DalvoVex: upload failed (" + failures + " in a row): " + reason);
        if (failures >= TPSettings.uploadFailLimit)
        {
            owner.Transport.PauseUpload(nowMsec / 1000);
            owner.isUploadAllowed = false;
            failures = 0;
        }
        owner.IsBusy = false;
    }
}
