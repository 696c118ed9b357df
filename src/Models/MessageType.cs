namespace AppLauncherHubModule.Models
{
    /// <summary>
    /// Data types of the messages that the client page sends; IncomingMessage acts only on these.
    /// </summary>
    public enum MessageType
    {
        TeldetoResponse
    }
}
