// Stand-in for the hub's SDK: the services that the hub hands a module, as interfaces that the hub
// implements, with only the members that this module calls.
using System;
using System.Collections.Generic;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Configuration;
using Intel.Unite.Common.Core;
using Intel.Unite.Common.Display;
using Intel.Unite.Common.Logging;

namespace Intel.Unite.Common.Context
{
    public interface IModuleRuntimeContext
    {
        ILogManager LogManager { get; }
        IConfigurationManager ConfigurationManager { get; }
        IDisplayManager DisplayManager { get; }
        IMessageSender MessageSender { get; }
    }
}

namespace Intel.Unite.Common.Logging
{
    public enum LogLevel
    {
        Fine,
        Finest
    }

    public interface ILogManager
    {
        void LogMessage(Guid moduleId, LogLevel level, string source, string message);

        void LogException(Guid moduleId, string source, string message, Exception exception);
    }
}

namespace Intel.Unite.Common.Configuration
{
    /// <summary>
    /// One setting of a module, as the hub's administrator entered it.
    /// </summary>
    public class ModuleProperty
    {
        public KeyValuePair Property { get; set; }
    }

    public class ConfigurationSetting
    {
    }

    public interface IConfigurationManager
    {
        IEnumerable<ModuleProperty> GetModuleProperties(Guid moduleId);
    }
}
