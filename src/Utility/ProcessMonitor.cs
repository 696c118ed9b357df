/*
 * Watches WMI for a named process starting and stopping, and turns those events into Started and
 * Terminated callbacks. The constructor builds a query on process instance events filtered by the
 * executable's file name, then starts the watcher at once, so events can arrive before handlers
 * are attached. On a start, it also looks the process up by name and keeps the first match. Each
 * step is logged, and every write is waited on synchronously.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace AppLauncherHubModule.Utility
{
    public class ProcessMonitor
    {
        ManagementEventWatcher _watcher;
        private Logger _logger;

        // command line application handles for start and stop events
        public StartedEventHandler Started = null;
        public TerminatedEventHandler Terminated = null;
        private Process _startedProcess = null;
        private string _processName = null;

        public ProcessMonitor(string appName)
        {
            _logger = new Logger(@"C:\logs\ProcessMonitor.log");
            _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " - starting ProcessMonitor for app " + appName + ".").Wait();
            
            // Name without folder or extension, as GetProcessesByName expects; for example,
            // C:\Apps\Foo.exe gives Foo, while the query below matches Foo.exe.
            _processName = Path.GetFileNameWithoutExtension(appName);

            string watchInterval = "0.25";
            // WITHIN 0.25 makes WMI poll every quarter second; backslashes and single quotes are
            // escaped so the name stays one WQL string literal.
            var queryStr = $"Select * FROM __InstanceOperationEvent WITHIN {watchInterval} WHERE TargetInstance ISA 'Win32_Process' AND TargetInstance.Name = '{Path.GetFileName(appName).Replace("\\", "\\\\").Replace("'", "\\'")}'";

            // creation delete and modification events are available
            // __InstanceCreationEvent
            // __InstanceDeletionEvent
            // __InstanceModificationEvent
            // __InstanceOperationEvent
            var scope = @"\\.\root\CIMV2";
            _watcher = new ManagementEventWatcher(scope, queryStr);
            _watcher.EventArrived += new EventArrivedEventHandler(OnEventArrived);
            _watcher.Start();
        }

        public void Dispose()
        {
            _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " - exiting ProcessMonitor.").Wait();
            _watcher.Stop();
            _watcher.Dispose();
        }

        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // The operation query delivers creation, deletion and modification events; only
                // the first two are acted on, so modifications are dropped here.
                string eventClassName = e.NewEvent.ClassPath.ClassName;
                if (eventClassName.Equals("__InstanceCreationEvent"))
                {
                    _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " - application started.  _processName=" + _processName).Wait();
                    var processes = Process.GetProcesses();
                    var processNames = processes.Select(p => p.ProcessName).Aggregate((i, j) => i + Environment.NewLine + j);
                    // Takes the first process with that name, or null if none is found; the joined
                    // name list above is used only in the next log line.
                    _startedProcess = Process.GetProcessesByName(_processName).FirstOrDefault();
                    _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " _startedProcess " + (_startedProcess == null ? "is null.  process names are: " + processNames : "has id " + _startedProcess.Id)).Wait();
                    Started?.Invoke(this, e);
                }
                else if (eventClassName.Equals("__InstanceDeletionEvent"))
                {
                    _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " - application terminated.").Wait();
                    Terminated?.Invoke(this, e);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        private void OnExitDetected(object sender, EventArgs e)
        {
            _logger.WriteToLogAsync(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " - in OnExitDetected.").Wait();

            Terminated?.Invoke(this, e);
        }

        public delegate void StartedEventHandler(object sender, EventArgs e);

        public delegate void TerminatedEventHandler(object sender, EventArgs e);
    }
}
