using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using AppLauncherHubModule.Models;

namespace AppLauncherHubModule.UI
{
    /// <summary>
    /// Interaction logic for AppLauncherQuickAccessIcon.xaml
    /// </summary>
    public partial class AppLauncherQuickAccessIcon : UserControl, IParametersUserControl
    {
        /// <summary>
        /// Tracks which side the toggle is on; every path that changes it first checks it, so
        /// launch and close each fire only once per change.
        /// </summary>
        private bool _hubIsHidden = false;

        public Guid ControlIdentifier { get; set; }

        /// <summary>
        /// These are plain delegate fields rather than events, and the methods below call them
        /// without null checks, so all of them must be assigned before the button is used.
        /// </summary>
        public EventHandler ShowHub;
        public EventHandler HideHub;
        public EventHandler ShowBackground;
        public EventHandler LaunchApp;
        public EventHandler CloseApp;
        public EventHandler FileReceived;

        public AppLauncherQuickAccessIcon()
        {
            InitializeComponent();

            AppLauncherHandlerModule.OnAppLaunched += AppLauncherHandlerModule_OnAppLaunched;
        }

        /// <summary>
        /// Watches the started process by its id; when the shell started none, or it has already
        /// exited, the app is found by name instead, and nothing is watched when none is running.
        /// </summary>
        private void AppLauncherHandlerModule_OnAppLaunched(int processId)
        {
            Process proc = Process.GetProcesses().FirstOrDefault(p => processId != 0 && p.Id == processId)
                ?? Process.GetProcessesByName("FFNotes2").FirstOrDefault();
            if (proc == null)
            {
                return;
            }

            // Waits on a pool thread so the UI is not blocked; once the app exits, the close runs
            // on the UI thread, where the toggle's clicks change the same state.
            Task.Run(() => proc.WaitForExit())
                .ContinueWith((t) => Dispatcher.Invoke(InvokeAppClose));
        }

        #region event invocation methods

        private void ToggleHub_Click(object sender, RoutedEventArgs e)
        {
            // Flipped before the calls, so a handler that throws still leaves the new state set.
            _hubIsHidden = !_hubIsHidden;

            // Background is shown before the hub is hidden so nothing uncovered is shown in
            // between, and the app starts last.
            if (_hubIsHidden)
            {
                ShowBackground(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                HideHub(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                LaunchApp(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
            }
            else
            {
                CloseApp(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                ShowHub(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
            }
        }

        /// <summary>
        /// Hands each file dropped on the button on to the clients, with its name and text; a
        /// dropped folder is passed over.
        /// </summary>
        private void File_Drop(object sender, DragEventArgs e)
        {
            var paths = e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0];
            foreach (var path in paths.Where(File.Exists))
            {
                var file = new TeldetoFile { Name = Path.GetFileName(path), Content = File.ReadAllText(path) };
                FileReceived(this, new TeldetoFileReceivedEventArgs() { ControlIdentifier = this.ControlIdentifier, File = file });
            }
        }

        /// <summary>
        /// hides the hub, shows background, hides quick access. triggers the app to launch
        /// </summary>
        public void InvokeAppLaunch()
        {
            // Does nothing when the hub is already hidden, so a second launch request is ignored.
            if (!_hubIsHidden)
            {
                _hubIsHidden = true;
                ShowBackground(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                HideHub(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                LaunchApp(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
            }
        }

        /// <summary>
        /// shows the hub, hides background, shows quick access. triggers the app to close
        /// </summary>
        public void InvokeAppClose()
        {
            // Does nothing when the hub is already shown, so an exit after a manual toggle does
            // not close twice.
            if (_hubIsHidden)
            {
                _hubIsHidden = false;
                CloseApp(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
                ShowHub(this, new AppLauncherEventArgs() { ControlIdentifier = this.ControlIdentifier });
            }
        }

        #endregion event invocation methods
    }
}
