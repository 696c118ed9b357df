using System;
using Intel.Unite.Common.Manifest;

namespace AppLauncherHubModule.Constants
{
    /// <summary>
    /// Values read by the hub manifest and by the message classes to tag their traffic.
    /// </summary>
    public class ModuleConstants
    {
        /// <summary>
        /// Defines a globally unique identifier for the Module
        /// It is used to identify the module in the manifest as well as when multiple instances of the module are running
        /// Please, generate a new GUID for new Module otherwise you'll get module load error
        /// </summary>
        public const string ModuleId = "cb7501e7-c84c-4ce8-97c7-b5f2296abcef";

        /// <summary>
        /// Tied to the manifest version constant so both move together.
        /// </summary>
        public const string ManifestMinimumUniteVersion = ModuleVersions.ManifestVersion;

        public const string Description = "Intel Unite® Teldeto Plugin";

        public const string Copyright = "Example Vendor 2017";

        public const string Name = "Teldeto Plugin";

        public const string Vendor = "Example Vendor";

        /// <summary>
        /// This is a packaged-app id, family name then "!" then the app entry, not an exe file
        /// name; it must start with AppFamilyName.
        /// </summary>
        public const string HostedApplicationExeName = "TeldetoLaboratoriesAB.TeldeToAgile_21ytazy4986c0!App";

        public const string AppName = "Teldeto";

        public const string AppFamilyName = "TeldetoLaboratoriesAB.TeldeToAgile_21ytazy4986c0";

        /// <summary>The Manifest Files for this module is LEGACY. Maintained for backcompat with 2010, 2015 and 3.0</summary>
        public static readonly ManifestFile[] ManifestFiles = new[]
        {
            new ManifestFile { SourcePath = $"{ModuleEntryPoint}", TargetPath = $"{ModuleEntryPoint}" }, // Legacy
            new ManifestFile { SourcePath = $"{ModuleEntryPoint.Replace(".dll",".pdb")}", TargetPath = $"{ModuleEntryPoint.Replace(".dll", ".pdb")}" }, // Legacy
            new ManifestFile { SourcePath = "AppLauncher.exe", TargetPath = "AppLauncher.exe" },
            new ManifestFile{SourcePath ="Newtonsoft.Json.dll", TargetPath = "Newtonsoft.Json.dll" },
        };

        /// <summary>
        /// Referenced above before its declaration; that works because const values do not depend
        /// on declaration order.
        /// </summary>
        public const string ModuleEntryPoint = "AppLauncherReferenceDesign.dll";
    }
}
