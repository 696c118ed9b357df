// Stand-in for WMI (System.Management), which Mono leaves unimplemented: the event watcher that
// ProcessMonitor uses, with only the members it calls. It polls the machine's processes at the
// query's WITHIN interval and raises an event as each instance of the query's process appears or goes.
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementPath
    {
        public string ClassName { get; internal set; }
    }

    public class ManagementBaseObject
    {
        public ManagementPath ClassPath { get; internal set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(string className)
        {
            NewEvent = new ManagementBaseObject { ClassPath = new ManagementPath { ClassName = className } };
        }

        public ManagementBaseObject NewEvent { get; }
    }

    public class ManagementEventWatcher : IDisposable
    {
        private readonly TimeSpan _interval;
        private readonly string _processName;
        private readonly ManualResetEvent _stopped = new ManualResetEvent(true);

        public event EventArrivedEventHandler EventArrived;

        /// <summary>
        /// Reads a query of the form "... WITHIN seconds WHERE TargetInstance ISA 'Win32_Process'
        /// AND TargetInstance.Name = 'name.exe'", the name escaped with backslashes.
        /// </summary>
        public ManagementEventWatcher(string scope, string query)
        {
            var within = Regex.Match(query, @"\bWITHIN\s+([0-9.]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            _interval = TimeSpan.FromSeconds(double.Parse(within, CultureInfo.InvariantCulture));
            var name = Regex.Match(query, @"TargetInstance\.Name\s*=\s*'((?:[^'\\]|\\.)*)'", RegexOptions.IgnoreCase).Groups[1].Value;
            _processName = Path.GetFileNameWithoutExtension(Regex.Replace(name, @"\\(.)", "$1"));
        }

        public void Start()
        {
            _stopped.Reset();
            var running = RunningIds();
            new Thread(() =>
            {
                while (!_stopped.WaitOne(_interval))
                {
                    var now = RunningIds();
                    foreach (var id in now.Except(running))
                    {
                        EventArrived?.Invoke(this, new EventArrivedEventArgs("__InstanceCreationEvent"));
                    }
                    foreach (var id in running.Except(now))
                    {
                        EventArrived?.Invoke(this, new EventArrivedEventArgs("__InstanceDeletionEvent"));
                    }
                    running = now;
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _stopped.Set();
        }

        public void Dispose()
        {
            Stop();
        }

        private HashSet<int> RunningIds()
        {
            return new HashSet<int>(Process.GetProcessesByName(_processName).Select(p => p.Id));
        }
    }
}
