using System.IO;
using System.Threading.Tasks;

namespace AppLauncherHubModule.Utility
{
    /// <summary>
    /// Simple file logger; each instance starts a new file at the given path.
    /// </summary>
    public class Logger
    {
        private readonly string _path;

        public Logger(string path)
        {
            // ensure directory exists
            var directoryPath = Path.GetDirectoryName(path);
            // A bare file name has an empty directory part, so no directory is created for it.
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // start with a fresh log
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            _path = path;
        }

        public async Task WriteToLogAsync(string message)
        {
            // creates a StreamWriter to write to a file
            using (var file = File.AppendText(_path))
            {               
                await file.WriteLineAsync($"{System.DateTime.Now.ToShortDateString()} {System.DateTime.Now.ToShortTimeString()}: {message}");  // write a message to the file
            }
        }
    }
}
