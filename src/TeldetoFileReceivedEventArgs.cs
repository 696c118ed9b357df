/*
 * Event data carrying a received file and the Guid of the icon control raising it.
 */
using AppLauncherHubModule.Models;
using System;

namespace AppLauncherHubModule
{
    public class TeldetoFileReceivedEventArgs : EventArgs
    {
        public Guid ControlIdentifier { get; set; }

        public TeldetoFile File { get; set; }
    }
}
