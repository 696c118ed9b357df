/*
 * Builds each of four command types with the JSON serializer, turns it into a Message, checks the
 * message's header through AssertBroadcast, then parses the payload and checks that each property
 * it set comes back. TeldetoRequest is held to different header values from the other three: Ascii
 * data type and an empty SourceId, where the others carry Unicode and this module's id.
 */
using System;
using System.Text;
using AppLauncherHubModule.Constants;
using AppLauncherHubModule.Models;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Command.Serialize;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppLauncherReferenceDesign.Tests
{
    public class MessagesTests
    {
        /// <summary>
        /// Guid.Parse throws if the constant is not a GUID, and every test in the class then fails.
        /// </summary>
        private static readonly Guid ModuleId = Guid.Parse(ModuleConstants.ModuleId);

        [Fact]
        public void EachMessageBroadcastsItsPropertiesAsJsonToThisModule()
        {
            var serializer = new JsonCommandSerializer();

            // AssertBroadcast decodes all four payloads as UTF-8 whatever DataType says, so the
            // "ä" checks that non-ASCII file content is written as UTF-8.
            var file = AssertBroadcast(new TeldetoFileMessage(serializer) { FileName = "notes.txt", FileContent = "ä line" }.ToMessage(),
                MessageDataType.Unicode, ModuleId);
            Assert.Equal("notes.txt", (string)file["FileName"]);
            Assert.Equal("ä line", (string)file["FileContent"]);

            var state = AssertBroadcast(new AppStateSync(serializer) { IsRunning = true }.ToMessage(), MessageDataType.Unicode, ModuleId);
            Assert.True((bool)state["IsRunning"]);

            // Unlike the other three, the request is expected with Ascii data and Guid.Empty as
            // its SourceId.
            var request = AssertBroadcast(new TeldetoRequest(serializer) { MessageProperty = "Launch Teldeto" }.ToMessage(),
                MessageDataType.Ascii, Guid.Empty);
            Assert.Equal("Launch Teldeto", (string)request["MessageProperty"]);

            var response = AssertBroadcast(new TeldetoResponse(serializer) { MessageProperty = "Stop Teldeto" }.ToMessage(),
                MessageDataType.Unicode, ModuleId);
            Assert.Equal("Stop Teldeto", (string)response["MessageProperty"]);
        }

        /// <summary>
        /// Checks all six header fields and returns the payload parsed as a JSON object;
        /// JObject.Parse throws if the data is not one.
        /// </summary>
        private static JObject AssertBroadcast(Message message, int dataType, Guid sourceId)
        {
            Assert.Equal(MessagePriority.High, message.Priority);
            Assert.Equal(dataType, message.DataType);
            Assert.Equal(sourceId, message.SourceId);
            Assert.Equal(ModuleId, message.SourceModuleId);
            // The target is the broadcast id, while the target module is this module.
            Assert.Equal(MessageConstants.TargetBroadcastId, message.TargetId);
            Assert.Equal(ModuleId, message.TargetModuleId);
            return JObject.Parse(Encoding.UTF8.GetString(message.Data));
        }
    }
}
