namespace DalvoVex.Api
{
    public class TPStashEvent : global::DeferredEventSender
    {
        public TPStashEvent()
        {
            RefreshRemoteConfigIfStale();
            // Pending events are sent only with valid core state, a running data thread and
            // auto-upload on.
            if (Tracker.IsCoreStateValid && Tracker.IsDataThreadRunning && TPSettings.autoUpload)
            {
                SendIfDue();
            }
        }
    }
}
