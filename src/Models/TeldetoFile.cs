/*
 * A serializable record holding a file's name and text content.
 */
using System;
namespace AppLauncherHubModule.Models
{
    [Serializable()]
    public class TeldetoFile
    {
        public string Name;
        public string Content;
    }
}
