// Stand-in for the hub's SDK: the base class of a hub feature module and the descriptions it
// gives the hub, with only the members that this module calls.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Configuration;
using Intel.Unite.Common.Context;
using Intel.Unite.Common.Core;
using Intel.Unite.Common.Manifest;
using Intel.Unite.Common.Module;
using Intel.Unite.Common.Module.Common;
using Intel.Unite.Common.Text;

namespace Intel.Unite.Common.Core
{
    public class KeyValuePair
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class UniteImage
    {
        public byte[] Data { get; set; }
    }

    public class UserInfo
    {
        public string Name { get; set; }
    }

    public class HubInfo
    {
    }
}

namespace Intel.Unite.Common.Text
{
    public class MultiLanguageString
    {
        public MultiLanguageString(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

namespace Intel.Unite.Common.Manifest
{
    public enum UniteModuleOwner
    {
        Intel
    }

    public class ManifestFile
    {
        public string SourcePath { get; set; }
        public string TargetPath { get; set; }
    }

    public class ManifestOsSet
    {
        public Collection<ManifestFile> Windows { get; set; }
    }

    public class ManifestInstaller
    {
    }

    public class ModuleManifest
    {
        public string EntryPoint { get; set; }
        public UniteModuleOwner Owner { get; set; }
        public MultiLanguageString Description { get; set; }
        public ManifestOsSet Files { get; set; }
        public Collection<ManifestInstaller> Installers { get; set; }
        public Version MinimumUniteVersion { get; set; }
        public Guid ModuleId { get; set; }
        public Version ModuleVersion { get; set; }
        public MultiLanguageString Name { get; set; }
        public Collection<ConfigurationSetting> Settings { get; set; }
    }
}

namespace Intel.Unite.Common.Module
{
    public enum FeatureModuleType
    {
        IndicatorOnly
    }
}

namespace Intel.Unite.Common.Module.Common
{
    [Flags]
    public enum ModuleSupportedPlatform
    {
        Ultrabook = 1,
        RemoteWindows = 2,
        AllInOne = 4
    }

    public class ModuleInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Copyright { get; set; }
        public ModuleSupportedPlatform SupportedPlatforms { get; set; }
    }
}

namespace Intel.Unite.Common.Module.Feature.Hub
{
    /// <summary>
    /// What the hub loads: it creates the module with its runtime context, sets the UI dispatcher,
    /// calls Load and Unload, and hands it the session's events and messages.
    /// </summary>
    public abstract class HubFeatureModuleBase
    {
        protected HubFeatureModuleBase()
        {
        }

        protected HubFeatureModuleBase(IModuleRuntimeContext runtimeContext)
        {
            RuntimeContext = runtimeContext;
        }

        public IModuleRuntimeContext RuntimeContext { get; }

        public FeatureModuleType FeatureModuleType { get; set; }

        public UniteImage ModuleImage { get; set; }

        /// <summary>
        /// The handle under which the display manager places a control; here it is the control itself.
        /// </summary>
        protected object CreateContract(FrameworkElement element)
        {
            return element;
        }

        public abstract string HtmlUrlOrContent { get; }
        public abstract ModuleManifest ModuleManifest { get; }
        public abstract ModuleInfo ModuleInfo { get; }
        public abstract Dispatcher CurrentUiDispatcher { get; set; }

        public abstract bool OkToSleepDisplay();
        public abstract void Load();
        public abstract void Unload();
        public abstract void SessionKeyChanged(KeyValuePair sessionKey);
        public abstract void UserConnected(UserInfo userInfo);
        public abstract void UserInfoChanged(UserInfo userInfo);
        public abstract void UserDisconnected(UserInfo userInfo);
        public abstract void HubConnected(HubInfo hubInfo);
        public abstract void HubInfoChanged(HubInfo hubInfo);
        public abstract void HubDisconnected(HubInfo hubInfo);
        public abstract void IncomingMessage(Message message);
    }
}
