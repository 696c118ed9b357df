/*
 * Finds the assembly that defines TeldetoRequest, checks that it embeds each listed resource under
 * the "AppLauncherHubModule." prefix, then reads the embedded client page and checks that it
 * contains each of the six placeholder tokens.
 */
using System.IO;
using AppLauncherHubModule.Models;
using Xunit;

namespace AppLauncherReferenceDesign.Tests
{
    public class ClientPageTests
    {
        [Fact]
        public void EveryResourceTheModuleReadsIsEmbeddedAndThePageHoldsEveryPlaceholder()
        {
            // Resources are looked up in whichever assembly defines TeldetoRequest, so the test
            // follows that type if it moves to another assembly.
            var assembly = typeof(TeldetoRequest).Assembly;
            var names = assembly.GetManifestResourceNames();
            foreach (var resource in new[] { "ClientUI.Source.HtmlContent.html", "ClientUI.Source.css.site.css",
                "ClientUI.Source.js.TeldetoControl.js", "ClientUI.Source.js.FileSaver.js",
                "ClientUI.Source.js.jquery-3-3-1.min.js", "Images.toggle-Client.png" })
            {
                // The failure message shows the missing full name, so a file that is renamed,
                // moved or not embedded is reported here by name.
                Assert.Contains("AppLauncherHubModule." + resource, names);
            }

            string page;
            // GetManifestResourceStream gives null for an unknown name, and StreamReader would
            // then throw; the loop above has already reported a missing page by name.
            using (var reader = new StreamReader(assembly.GetManifestResourceStream("AppLauncherHubModule.ClientUI.Source.HtmlContent.html")))
            {
                page = reader.ReadToEnd();
            }
            // Each placeholder must appear in the page text exactly as written, braces included.
            foreach (var placeholder in new[] { "{sitecss}", "{TeldetoControlJS}", "{FileSaverJS}", "{JqueryJS}", "{LaunchAppLabelJS}", "{StopAppLabelJS}" })
            {
                Assert.Contains(placeholder, page);
            }
        }
    }
}
