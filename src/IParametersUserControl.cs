/*
 * Marks a user control as carrying a settable Guid identifier.
 */
using System;

namespace AppLauncherHubModule
{
    interface IParametersUserControl
    {
        Guid ControlIdentifier { get; set; }
    }
}
