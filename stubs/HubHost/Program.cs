// Stand-in for the hub that loads the module: it does the hub's part and no more, writing to the
// console what the module asks of the hub. It runs where WPF does (Windows): Mono cannot load the
// module's type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using AppLauncherHubModule;
using AppLauncherHubModule.Models;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Configuration;
using Intel.Unite.Common.Context;
using Intel.Unite.Common.Core;
using Intel.Unite.Common.Display;
using Intel.Unite.Common.Display.Hub;
using Intel.Unite.Common.Logging;
using Newtonsoft.Json;

namespace HubHost
{
    /// <summary>
    /// The hub's services for one module, on one display.
    /// </summary>
    public class ConsoleHub : IModuleRuntimeContext, ILogManager, IConfigurationManager, IDisplayManager, IMessageSender
    {
        private readonly string _appName;
        private readonly List<DisplayView> _views = new List<DisplayView>();

        public ConsoleHub(string appName)
        {
            _appName = appName;
        }

        public ILogManager LogManager => this;
        public IConfigurationManager ConfigurationManager => this;
        public IDisplayManager DisplayManager => this;
        public IMessageSender MessageSender => this;

        public IEnumerable<PhysicalDisplay> AvailableDisplays { get; } = new[] { new PhysicalDisplay { Id = Guid.NewGuid() } };

        public void LogMessage(Guid moduleId, LogLevel level, string source, string message)
        {
            Console.WriteLine($"log {level} {source}: {message}");
        }

        public void LogException(Guid moduleId, string source, string message, Exception exception)
        {
            Console.WriteLine($"log error {source}: {message} {exception.Message}");
        }

        public IEnumerable<ModuleProperty> GetModuleProperties(Guid moduleId)
        {
            return _appName == null
                ? new ModuleProperty[0]
                : new[] { new ModuleProperty { Property = new KeyValuePair { Key = "AppName", Value = _appName } } };
        }

        public void AllocateUiInHubDisplayAsync(object contract, HubAllocationInfo allocationInfo, Action<HubAllocationResult> callback,
            object state, bool exclusive, bool topmost)
        {
            var view = new DisplayView { Id = Guid.NewGuid(), HubAllocationInfo = allocationInfo };
            _views.Add(view);
            Console.WriteLine($"allocated {allocationInfo.ViewType} view {view.Id} for {allocationInfo.FriendlyName}");
            callback(new HubAllocationResult { Success = true, AllocatedView = view });
        }

        public void DeallocateUiFromHubDisplayAsync(DisplayView view, Action<HubAllocationResult> callback)
        {
            var success = _views.Remove(view);
            Console.WriteLine($"deallocated view {view.Id}: {success}");
            callback(new HubAllocationResult { Success = success, AllocatedView = view });
        }

        public IEnumerable<DisplayView> GetAllDisplayViews(HubDisplayViewType viewType)
        {
            return _views.Where(v => v.HubAllocationInfo.ViewType == viewType).ToList();
        }

        public void HideHubScreen(Guid displayId, bool showBackground)
        {
            Console.WriteLine($"hub hidden on display {displayId}");
        }

        public void ShowHubScreen(Guid displayId)
        {
            Console.WriteLine($"hub shown on display {displayId}");
        }

        public void CloseMenu(Guid displayId)
        {
            Console.WriteLine($"menu closed on display {displayId}");
        }

        public bool TryShowToastMessage(string text, int duration)
        {
            Console.WriteLine($"toast for {duration}: {text}");
            return true;
        }

        public bool TrySendMessage(Message message)
        {
            Console.WriteLine($"sent data type {message.DataType}: {Encoding.UTF8.GetString(message.Data)}");
            return true;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Usage: HubHost [AppName]. Loads the module, writes its client page to client.html, sends
        /// it the page's launch and stop commands, and unloads it.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var appName = args.FirstOrDefault();
            var module = new AppLauncherHandlerModule(new ConsoleHub(appName)) { CurrentUiDispatcher = Dispatcher.CurrentDispatcher };
            File.WriteAllText("client.html", module.HtmlUrlOrContent);
            module.Load();
            foreach (var command in new[] { "Launch ", "Stop " })
            {
                var data = JsonConvert.SerializeObject(new JsonMessageObject { MessageProperty = command + (appName ?? "Teldeto").Trim() });
                module.IncomingMessage(new Message { DataType = (int)MessageType.TeldetoResponse, Data = Encoding.UTF8.GetBytes(data) });
            }
            module.Unload();
        }
    }
}
