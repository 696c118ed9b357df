namespace AppLauncherHubModule.Constants
{
    /// <summary>
    /// Defines the module version
    /// </summary>
    public static class ModuleVersions
    {
        /// <summary>
        /// Specifies the API version
        /// </summary>
        public const string ManifestVersion = "4.0.0.0";

        /// <summary>
        /// Specifies the module version
        /// </summary>
        public const string Version = "4.0.0.0";
    }
}
