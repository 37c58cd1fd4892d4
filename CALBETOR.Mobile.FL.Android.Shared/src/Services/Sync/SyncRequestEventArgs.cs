/*
 * Event arguments that carry whether a sync request succeeded and an error message. Both are set
 * in the constructor and stay writable afterwards.
 */
using System;

namespace CALBETOR.Mobile.FL.Android.Services.Sync
{

    public class SyncRequestEventArgs : EventArgs
    {
        public bool IsSuccessfulSync { get; set; }

        public string ErrorMessage { get; set; }

        public SyncRequestEventArgs(bool isSuccessfulSync, string errorMessage)
        {
            this.IsSuccessfulSync = isSuccessfulSync;
            this.ErrorMessage = errorMessage;
        }
    }
}
