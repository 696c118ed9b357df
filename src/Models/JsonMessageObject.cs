namespace AppLauncherHubModule.Models
{
    /// <summary>
    /// Plain holder for one string property, for JSON serialization.
    /// </summary>
    public class JsonMessageObject
    {
        /// <summary>
        /// Defines a JSON message property.
        /// </summary>
        public string MessageProperty;
    }
}
