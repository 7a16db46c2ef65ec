using System;

namespace DalvoVex.Api
{
    public partial class TPStashEvent : DeferredEventSender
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

        /// <summary>
        /// An enum member as it is sent: its name.
        /// </summary>
        private static string EnumToStr(Enum value)
        {
            return value.ToString();
        }
    }
}
