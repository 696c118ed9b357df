/*
 * Event data that identifies, by Guid, which icon control raised an event.
 */
using System;

namespace AppLauncherHubModule
{
    public class AppLauncherEventArgs : EventArgs
    {
        public Guid ControlIdentifier { get; set; }
    }
}
