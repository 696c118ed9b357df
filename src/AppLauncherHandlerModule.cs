/*
 * Runs as a hub feature module that places an indicator icon on each available display, passes the
 * icon's events to the display manager, starts or stops an external application, and sends
 * received files and app state to clients as serialized messages. The constructor builds the
 * module info before the manifest, then loads an image and an HTML page from embedded resources,
 * filling the page's placeholders with script, style and labels built from the AppName setting.
 * Load allocates one icon per display, and each allocation callback stores the returned view under
 * the Guid placed in the allocation Tag. The icon event handlers look that view up to reach its
 * physical display. Incoming response messages are echoed, shown as a toast and matched against
 * the same launch and stop labels, and Unload releases every indicator view this module owns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Command.Serialize;
using Intel.Unite.Common.Configuration;
using Intel.Unite.Common.Context;
using Intel.Unite.Common.Core;
using Intel.Unite.Common.Display;
using Intel.Unite.Common.Display.Hub;
using Intel.Unite.Common.Logging;
using Intel.Unite.Common.Manifest;
using Intel.Unite.Common.Module;
using Intel.Unite.Common.Module.Common;
using Intel.Unite.Common.Module.Feature.Hub;
using Intel.Unite.Common.Text;
using AppLauncherHubModule.Constants;
using AppLauncherHubModule.Models;
using AppLauncherHubModule.UI;
using AppLauncherHubModule.Utility;
using Newtonsoft.Json;

namespace AppLauncherHubModule
{
    /// <summary>
    /// Instances hold the manifest, module info, serializer, the icon-to-view map and the most
    /// recently created icon, and every handler below works through these fields.
    /// </summary>
    [Serializable()]
    public class AppLauncherHandlerModule : HubFeatureModuleBase
    {
        private ModuleManifest _moduleManifest;
        private ModuleInfo _moduleInfo;
        /// <summary>
        /// Shared by every outgoing message built here: file, app state and response messages.
        /// </summary>
        private readonly ICommandSerializer _serializer;

        /// <summary>
        /// All steps sit in one try, so a failure skips the remaining steps and is only logged. The
        /// async loaders are waited on synchronously, so the image and page are ready when the
        /// constructor returns. SetupModuleInfo must run before SetupManifest, which reads
        /// _moduleInfo.
        /// </summary>
        public AppLauncherHandlerModule(IModuleRuntimeContext runtimeContext) : base(runtimeContext)
        {
            try
            {
                // Declares an indicator-only module, matching the Indicator view type requested
                // for each icon.
                FeatureModuleType = FeatureModuleType.IndicatorOnly;
                _serializer = new JsonCommandSerializer();
                SetupModuleInfo();
                SetupManifest();
                // A missing image resource gives an empty array here rather than an exception.
                var bytesTask = GetModuleImageAsync();
                bytesTask.Wait();
                ModuleImage = new UniteImage() { Data = bytesTask.Result };
                // If this fails, _html keeps the fallback page from its initializer.
                ReadHtmlContentAsync().Wait();
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(_moduleInfo.Id, _moduleInfo.Name, "Error in constructor", ex);
            }
        }

        /// <summary>
        /// Maps the Guid given to each icon, which is also its allocation Tag, to the view the hub
        /// allocated for it. AllocateUserControl fills it, and the hide, show and background
        /// handlers read it.
        /// </summary>
        private readonly Dictionary<Guid, DisplayView> _dictionaryQuickAccessIcon = new Dictionary<Guid, DisplayView>();
        

        /// <summary>
        /// Fallback page returned by HtmlUrlOrContent until ReadHtmlContentAsync replaces it; it
        /// stays in place when that read fails.
        /// </summary>
        private string _html = "<!DOCTYPE html><html><head><title>Error</title><script type='text/javascript'>window.onload=function(){alert();}</script></head><body onclick='alert()'><div>If you're reading this, something went wrong.</div></body></html>";

        /// <summary>
        /// Builds only the module info and manifest. No image is loaded, and _html stays the
        /// fallback page.
        /// </summary>
        public AppLauncherHandlerModule()
        {
            SetupModuleInfo();
            SetupManifest();
        }

        /// <summary>
        /// Assembles the client page. The four style and script files are read first, then the
        /// template, and each placeholder is replaced with its file text or a label. For example,
        /// an AppName of ' Board ' is trimmed to 'Board', giving 'Launch Board' and 'Stop Board',
        /// the same strings IncomingMessage compares against.
        /// </summary>
        private async Task ReadHtmlContentAsync()
        {
            try
            {
                var sitecss = await GetFileContentAsStringAsync("AppLauncherHubModule.ClientUI.Source.css.site.css");
                var teldetoControlJs = await GetFileContentAsStringAsync("AppLauncherHubModule.ClientUI.Source.js.TeldetoControl.js");
                var fileSaverJs = await GetFileContentAsStringAsync("AppLauncherHubModule.ClientUI.Source.js.FileSaver.js");
                var jqueryJS = await GetFileContentAsStringAsync("AppLauncherHubModule.ClientUI.Source.js.jquery-3-3-1.min.js");
                // The AppName setting is read by key from this module's own id; without it the
                // label falls back to "Teldeto".
                var appNameSetting = RuntimeContext.ConfigurationManager.GetModuleProperties(Guid.Parse(ModuleConstants.ModuleId)).FirstOrDefault(p => p.Property.Key.Equals("AppName"));
                string appName = appNameSetting == null ? "Teldeto" : appNameSetting.Property.Value.Trim();
                // If the template cannot be read it is null, and the Replace call throws; this is
                // caught and leaves _html unchanged. A null file text instead removes its
                // placeholder, since Replace treats a null new value as empty.
                string html = await GetFileContentAsStringAsync(@"AppLauncherHubModule.ClientUI.Source.HtmlContent.html");
                _html = html.Replace("{sitecss}", sitecss).Replace("{TeldetoControlJS}", teldetoControlJs).Replace("{FileSaverJS}", fileSaverJs).Replace("{JqueryJS}", jqueryJS).Replace("{LaunchAppLabelJS}", "Launch " + appName).Replace("{StopAppLabelJS}", "Stop " + appName);
            }
            catch (Exception e)
            {                
                RuntimeContext.LogManager.LogException(_moduleInfo.Id, _moduleInfo.Name, "Error reading HTML content", e);
            }
        }

        /// <summary>
        /// Reads a whole embedded resource as text by its manifest name. A missing name gives a
        /// null stream, which the StreamReader constructor rejects with an exception. That error
        /// and any read error are logged and null is returned, so callers must accept null.
        /// </summary>
        private async Task<string> GetFileContentAsStringAsync(string resource)
        {
            try
            {
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                using (var sr = new StreamReader(stream))
                {
                    return await sr.ReadToEndAsync();
                }
            }
            catch (Exception e)
            {                
                RuntimeContext.LogManager.LogException(_moduleInfo.Id, _moduleInfo.Name, "Error reading " + resource, e);
                return null;
            }
        }

        /// <summary>
        /// Copies the embedded icon image into memory and returns its bytes. A missing resource is
        /// logged at Fine level and an empty array is returned. A copy error is caught by the inner
        /// block, and whatever was copied so far is still returned. Null comes back only when
        /// something outside that inner block throws.
        /// </summary>
        private async Task<byte[]> GetModuleImageAsync()
        {
            try
            {
                var resource = @"AppLauncherHubModule.Images.toggle-Client.png";
                using (var stream = new MemoryStream())
                {
                    try
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();                        
                        using (var resourceStream = assembly.GetManifestResourceStream(resource))
                        {
                            if (resourceStream != null)
                            {
                                await resourceStream.CopyToAsync(stream);
                            }
                            else
                            {
                                RuntimeContext.LogManager.LogMessage(_moduleInfo.Id, LogLevel.Fine, nameof(GetModuleImageAsync),
                                                                     "Did not obtain manifest resource stream.");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RuntimeContext.LogManager.LogException(_moduleInfo.Id, _moduleInfo.Name, "Error loading resource ", e);
                    }
                    return stream.ToArray();
                }
            }
            catch (Exception e)
            {
                RuntimeContext.LogManager.LogException(_moduleInfo.Id, _moduleInfo.Name, "Error streaming Module Image", e);
                return null;
            }
        }

        /// <summary>
        /// Needs _moduleInfo to be set already, since the description and name come from its Name.
        /// Ids and versions are parsed from constants, and Parse throws on a malformed constant.
        /// </summary>
        private void SetupManifest()
        {
            _moduleManifest = new ModuleManifest
            {
                EntryPoint = "AppLauncherReferenceDesign.dll",
                Owner = UniteModuleOwner.Intel,
                Description = new MultiLanguageString(_moduleInfo.Name),
                Files = new ManifestOsSet(),
                Installers = new Collection<ManifestInstaller>(),
                MinimumUniteVersion = Version.Parse(ModuleConstants.ManifestMinimumUniteVersion),
                ModuleId = Guid.Parse(ModuleConstants.ModuleId),
                ModuleVersion = Version.Parse(ModuleVersions.Version),
                Name = new MultiLanguageString(_moduleInfo.Name),
                Settings = new Collection<ConfigurationSetting>()
            };
            // Files starts empty in the initializer, and its Windows list is filled from the
            // constant file list afterward.
            _moduleManifest.Files.Windows = new Collection<ManifestFile>(ModuleConstants.ManifestFiles);
        }

        /// <summary>
        /// The Id parsed here comes from the same constant used for the manifest ModuleId and for
        /// the AppName configuration lookups.
        /// </summary>
        private void SetupModuleInfo()
        {
            _moduleInfo = new ModuleInfo
            {
                Description = "Intel Unite® Teldeto Plugin",
                Copyright = "Contoso Corporation 2017",
                Id = Guid.Parse(ModuleConstants.ModuleId),
                Name = "Teldeto Plugin",
                SupportedPlatforms = ModuleSupportedPlatform.Ultrabook | ModuleSupportedPlatform.RemoteWindows | ModuleSupportedPlatform.AllInOne
            };
        }

        /// <summary>
        /// Creates and allocates one icon per available display; with no displays, no icons are
        /// made. Each icon gets a fresh Guid, which also goes into the allocation Tag so the
        /// asynchronous callback can file the resulting view under it. _quickAccessControlIcon is
        /// overwritten on each pass, so after the loop it holds the icon of the last display.
        /// </summary>
        private void ShowQuickAccessControlIcon()
        {
            var displays = RuntimeContext.DisplayManager.AvailableDisplays;

            foreach (var physicalDisplay in displays)
            {
                var controlIdentifier = Guid.NewGuid();

                // The control is built and wired on the UI dispatcher because it is a WPF element.
                // Invoke blocks until the work is done, so the field read below already holds the
                // new icon.
                CurrentUiDispatcher.Invoke(() =>
                {
                    _quickAccessControlIcon = new AppLauncherQuickAccessIcon();
                    _quickAccessControlIcon.ControlIdentifier = controlIdentifier;
                    _quickAccessControlIcon.ShowBackground += OnShowBackground;
                    _quickAccessControlIcon.HideHub += OnHideHub;
                    _quickAccessControlIcon.ShowHub += OnShowHub;
                    _quickAccessControlIcon.LaunchApp += OnLaunchApp;
                    _quickAccessControlIcon.CloseApp += OnCloseApp;
                    _quickAccessControlIcon.FileReceived += OnTeldetoFileReceived;
                });
                // Tag carries the icon's Guid into the HubAllocationResult, where
                // AllocateUserControl reads it back.
                var hubAllocationInfo = new HubAllocationInfo
                {
                    PhysicalDisplay = physicalDisplay,
                    ModuleOwnerId = ModuleInfo.Id,
                    ViewType = HubDisplayViewType.Indicator,
                    FriendlyName = "Toggle Teldeto Quick Access Icon",
                    Tag = _quickAccessControlIcon.ControlIdentifier
                };
                try
                {
                    // An allocation error for one display is logged, and the loop goes on to the
                    // next display.
                    AllocateControl(_quickAccessControlIcon, hubAllocationInfo, AllocateCallBackQuickAccessIcon);
                }
                catch (Exception ex)
                {
                    RuntimeContext.LogManager.LogException(
                        _moduleInfo.Id, _moduleInfo.Name, "Error Allocating Control AppLauncherQuickAccessIcon", ex);
                }
            }
        }

        /// <summary>
        /// Logs the control type, wraps the element in a contract handle through CreateContract and
        /// requests an asynchronous hub allocation. The outcome arrives only through callBack.
        /// </summary>
        private void AllocateControl(FrameworkElement userControl, HubAllocationInfo allocationInfo, Action<HubAllocationResult> callBack)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                    ModuleInfo.Name,
                    "Allocation as ModuleProxyImplementation.ModuleProxyRemote " +
                    userControl.GetType());
            var handle = CreateContract(userControl);
            RuntimeContext.DisplayManager.AllocateUiInHubDisplayAsync(handle, allocationInfo, callBack, null, false, false);
        }

        /// <summary>
        /// Records a successful allocation. The Tag is turned back into a Guid by ToString and
        /// TryParse, and the view is added unless that key already exists, so a repeated callback
        /// for the same icon keeps the first view. Failed results, or results with no allocation
        /// info or Tag, add nothing.
        /// </summary>
        private void AllocateUserControl(Dictionary<Guid, DisplayView> dictionary, HubAllocationResult hubAllocationResult)
        {
            try
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                    ModuleInfo.Name,
                    "AllocateUserControl was -> " + hubAllocationResult.Success + " UI" + hubAllocationResult.AllocatedView.Id);
                if (hubAllocationResult.Success && hubAllocationResult.AllocatedView.HubAllocationInfo != null)
                {
                    var identifier = hubAllocationResult.AllocatedView.HubAllocationInfo.Tag;
                    if (identifier != null)
                    {
                        Guid id;
                        Guid.TryParse(identifier.ToString(), out id);
                        if (!dictionary.ContainsKey(id))
                        {
                            dictionary.Add(id, hubAllocationResult.AllocatedView);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Error Allocating Control", e);
            }
        }

        private AppLauncherQuickAccessIcon _quickAccessControlIcon;

        /// <summary>
        /// Passed as the allocation callback for every icon, so all of them feed the one shared
        /// dictionary.
        /// </summary>
        public void AllocateCallBackQuickAccessIcon(HubAllocationResult hubAllocationResult)
        {
            AllocateUserControl(_dictionaryQuickAccessIcon, hubAllocationResult);
        }

        /// <summary>
        /// The sender's ControlIdentifier finds the allocated view, and through it the physical
        /// display whose hub screen is hidden. The allocation callback must already have stored
        /// that identifier before the icon raises this event. A sender that is not an
        /// IParametersUserControl is ignored.
        /// </summary>
        private void OnHideHub(object sender, EventArgs e)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                  ModuleInfo.Name,
                  "in OnHideHub");
            var parameters = sender as IParametersUserControl;

            var displayView = parameters != null
                ? _dictionaryQuickAccessIcon[parameters.ControlIdentifier]
                : null;
            if (displayView != null)
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                  ModuleInfo.Name,
                  "Sending message to hide hub.");
                RuntimeContext.DisplayManager.HideHubScreen(displayView.HubAllocationInfo.PhysicalDisplay.Id, true);
            }
        }

        /// <summary>
        /// Same lookup as OnHideHub, but shows the hub screen on the icon's display.
        /// </summary>
        private void OnShowHub(object sender, EventArgs e)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                  ModuleInfo.Name,
                  "in OnShowHub");
            var parameters = sender as IParametersUserControl;

            var displayView = parameters != null
                ? _dictionaryQuickAccessIcon[parameters.ControlIdentifier]
                : null;
            if (displayView != null)
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                  ModuleInfo.Name,
                  "Sending message to show hub.");
                RuntimeContext.DisplayManager.ShowHubScreen(displayView.HubAllocationInfo.PhysicalDisplay.Id);
            }
        }

        /// <summary>
        /// Same lookup as OnHideHub, but closes the menu on the icon's display.
        /// </summary>
        private void OnShowBackground(object sender, EventArgs e)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Finest,
                 ModuleInfo.Name,
                 "in OnShowBackground");
            var parameters = sender as IParametersUserControl;

            var displayView = parameters != null
                ? _dictionaryQuickAccessIcon[parameters.ControlIdentifier]
                : null;
            if (displayView != null)
            {
                RuntimeContext.DisplayManager.CloseMenu(displayView.HubAllocationInfo.PhysicalDisplay.Id);
            }
        }

        /// <summary>
        /// Starts the application by handing a protocol URI to the shell, which is why
        /// UseShellExecute is set. It then raises OnAppLaunched and tells clients the app is
        /// running. If Process.Start throws, neither the event nor the state update happens.
        /// </summary>
        private void OnLaunchApp(object sender, EventArgs e)
        {
            try
            {
                var startInfo = new ProcessStartInfo { UseShellExecute = true, FileName = "teldeto.whiteboard:dashboard=unite" };
                var p = Process.Start(startInfo);
                // The event argument is the id of the started process, or 0 when the shell
                // started none.
                OnAppLaunched?.Invoke(p?.Id ?? 0);
                NotifyAppLaunched();
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Exception in OnLaunchApp: ", ex);
            }
        }

        /// <summary>
        /// Handler signature for OnAppLaunched; the argument is a process id, or 0 when none is
        /// known.
        /// </summary>
        public delegate void AppLaunched(int processId);

        /// <summary>
        /// Static, so subscribers receive launches from every instance of this module.
        /// </summary>
        public static event AppLaunched OnAppLaunched;

        /// <summary>
        /// Stops the application by process name. Each name in the comma list is trimmed, the first
        /// matching process with a nonzero id is killed, and every Process object found is disposed
        /// in finally. Clients are told the app has stopped even when nothing was running or a kill
        /// failed.
        /// </summary>
        private void OnCloseApp(object sender, EventArgs e)
        {
            var processes = "tsx_sessionmanager,tsx_system,tsx_winslave";
            var processNames = processes.Split(',').Select(s => s.Trim()).ToArray();

            foreach (var processName in processNames)
            {
                var found = Process.GetProcessesByName(processName);
                var p = found.FirstOrDefault(pr => pr.Id != 0);
                // Processes that are missing or already exited are skipped. A failed state query
                // or Kill is logged, and the other names are still stopped.
                try
                {
                    if (p != null && !p.HasExited)
                    {
                        p.Kill();
                    }
                }
                catch (Exception ex)
                {
                    RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Exception in OnCloseApp: ", ex);
                }
                finally
                {
                    foreach (var pr in found)
                    {
                        pr.Dispose();
                    }
                }
            }
            NotifyAppClosed();
        }

        /// <summary>
        /// Forwards a file from the icon to clients, packing its name and content into a message
        /// built with the shared serializer. Arguments of any other type raise an exception inside
        /// the try, so they are logged and nothing is sent. The send result is only logged.
        /// </summary>
        private void OnTeldetoFileReceived(object sender, EventArgs e)
        {
            try
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine, ModuleInfo.Name, "in OnTeldetoFileReceived()");
                var evt = e as TeldetoFileReceivedEventArgs;
                if (evt == null)
                {
                    throw new NullReferenceException();
                }
                var file = evt.File;
                var message = new TeldetoFileMessage(_serializer)
                {
                    FileName = file.Name,
                    FileContent = file.Content
                };
                var sendFileSuccess = this.RuntimeContext.MessageSender.TrySendMessage(message.ToMessage());

                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine, ModuleInfo.Name, "in OnTeldetoFileReceived(), sendFileSuccess = " + sendFileSuccess.ToString());
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Exception in OnTeldetoFileReceived: ", ex);
            }
        }

        private void NotifyAppLaunched()
        {
            SendAppStateUpdate(true);
        }
        private void NotifyAppClosed()
        {
            SendAppStateUpdate(false);
        }

        /// <summary>
        /// Broadcasts an AppStateSync message carrying the given flag; NotifyAppLaunched passes
        /// true and NotifyAppClosed passes false. The send result is not checked, and errors are
        /// logged rather than thrown.
        /// </summary>
        public void SendAppStateUpdate(bool isApplicationRunning)
        {
            try
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine, ModuleInfo.Name, "in SendAppStateUpdate() sending " + isApplicationRunning.ToString());

                var message = new AppStateSync(_serializer)
                {
                    IsRunning = isApplicationRunning
                };
                this.RuntimeContext.MessageSender.TrySendMessage(message.ToMessage());
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Error Updating application state", ex);
            }
        }

        public void DeAllocateUserControl(Dictionary<Guid, DisplayView> dictionary, EventArgs eventArgs)
        {
            try
            {
                // Every Indicator view owned by this module is released, as the icons were
                // allocated. The dictionary argument is not used.
                var displayViews = RuntimeContext.DisplayManager.GetAllDisplayViews(HubDisplayViewType.Indicator);

                foreach (var view in displayViews)
                {
                    if (view.HubAllocationInfo.ModuleOwnerId == ModuleInfo.Id)
                    {
                        RuntimeContext.DisplayManager.DeallocateUiFromHubDisplayAsync(view, DeallocateUiCallback);
                    }
                }
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Error deallocating", ex);
            }

        }

        /// <summary>
        /// Only failures are logged; a successful release does nothing here.
        /// </summary>
        public void DeallocateUiCallback(HubAllocationResult result)
        {
            if (!result.Success)
            {
                RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                    ModuleInfo.Name,
                    " Failed to DeAllocate Control");
            }
        }

        /// <summary>
        /// The page built by ReadHtmlContentAsync, or the fallback page if that build did not
        /// finish.
        /// </summary>
        public override string HtmlUrlOrContent
        {
            get { return _html; }
        }

        /// <summary>
        /// Always allows the display to sleep, whatever the module's state.
        /// </summary>
        public override bool OkToSleepDisplay()
        {
            return true;
        }

        public override ModuleManifest ModuleManifest
        {
            get { return _moduleManifest; }
        }

        public override ModuleInfo ModuleInfo
        {
            get { return _moduleInfo; }
        }

        /// <summary>
        /// Must be set before Load and before any response message arrives, since icon creation and
        /// command handling both invoke on it.
        /// </summary>
        public override Dispatcher CurrentUiDispatcher { get; set; }

        /// <summary>
        /// Puts the icons on the displays. Their views reach the dictionary later, through the
        /// allocation callbacks.
        /// </summary>
        public override void Load()
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.OnLoad");
            ShowQuickAccessControlIcon();
        }

        /// <summary>
        /// Releases every Indicator view this module owns, whatever the dictionary holds.
        /// </summary>
        public override void Unload()
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.UnLoad");
            DeAllocateUserControl(_dictionaryQuickAccessIcon, EventArgs.Empty);
        }

        /// <summary>
        /// This handler and the user and hub handlers below only log. The module keeps no user or
        /// hub state.
        /// </summary>
        public override void SessionKeyChanged(KeyValuePair sessionKey)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.SessionKeyChanged");
        }

        public override void UserConnected(UserInfo userInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.UserConnected - " + userInfo.Name);
        }

        public override void UserInfoChanged(UserInfo userInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.UserInfoChanged");
        }

        public override void UserDisconnected(UserInfo userInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                 ModuleInfo.Name,
                 "AppLauncherHubModule.UserDisconnected");
        }

        public override void HubConnected(HubInfo hubInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.HubConnected");
        }

        public override void HubInfoChanged(HubInfo hubInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.HubInfoChanged");
        }

        public override void HubDisconnected(HubInfo hubInfo)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                "AppLauncherHubModule.HubDisconnected");
        }

        /// <summary>
        /// Acts only on messages whose DataType is TeldetoResponse; other messages are logged and
        /// dropped. The payload is decoded as UTF-8 JSON, and its MessageProperty text decides the
        /// action.
        /// </summary>
        public override void IncomingMessage(Message message)
        {
            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine,
                ModuleInfo.Name,
                message.Data.ToString());
            try
            {
                string jsonIn = System.Text.Encoding.UTF8.GetString(message.Data);
                if (message.DataType == (int)MessageType.TeldetoResponse)
                {                    
                    var teldetoMessage = new TeldetoResponse(_serializer);
                    teldetoMessage.MessageProperty = jsonIn;
                    var messageObj = JsonConvert.DeserializeObject<JsonMessageObject>(jsonIn);
                    string messageText = messageObj.MessageProperty;
                    // The raw payload is sent back to clients as a TeldetoResponse and also shown
                    // as a 15-unit toast, before the command is matched.
                    this.RuntimeContext.MessageSender.TrySendMessage(teldetoMessage.ToMessage());
                    RuntimeContext.DisplayManager.TryShowToastMessage(messageText, 15);
                    // AppName is read again for each message, so a changed setting takes effect
                    // here for matching. The labels on the page were fixed when the page was built
                    // in the constructor.
                    var appNameSetting = RuntimeContext.ConfigurationManager.GetModuleProperties(Guid.Parse(ModuleConstants.ModuleId)).FirstOrDefault(p => p.Property.Key.Equals("AppName"));
                    string appName = appNameSetting == null ? "Teldeto" : appNameSetting.Property.Value.Trim();
                    // Matching is exact and case-sensitive, and it acts on
                    // _quickAccessControlIcon, the icon of the last display. For example, with
                    // AppName 'Board', 'Launch Board' launches the app, 'launch board' is ignored,
                    // and text matching neither label does nothing. The call runs on the UI
                    // dispatcher because the icon is a WPF element.
                    CurrentUiDispatcher.Invoke(() =>
                    {
                        if (messageText.Equals("Launch " + appName))
                        {
                            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine, ModuleInfo.Name, "calling _quickAccessControlIconViewModel.InvokeAppLaunch()");
                            _quickAccessControlIcon.InvokeAppLaunch();
                        }
                        else if (messageText.Equals("Stop " + appName))
                        {
                            RuntimeContext.LogManager.LogMessage(ModuleInfo.Id, LogLevel.Fine, ModuleInfo.Name, "calling _quickAccessControlIconViewModel.InvokeAppClose()");
                            _quickAccessControlIcon.InvokeAppClose();
                        }
                    });                    
                }
            }
            catch (Exception ex)
            {
                RuntimeContext.LogManager.LogException(ModuleInfo.Id, ModuleInfo.Name, "Error in incoming message: " + ex.Message + Environment.NewLine + ex.StackTrace, ex);
            }
        }        
    }
}
