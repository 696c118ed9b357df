/*
 * Defines four commands for the module's messaging: a file with name and content, a running flag,
 * and a request and a response that each carry one string. Each ToMessage serializes the whole
 * command with the serializer handed to its constructor. It wraps the result in a high-priority
 * Message addressed to the broadcast target, with this module's id as the target module.
 * PrintObject returns only the type name.
 */
using System;
using Intel.Unite.Common.Command;
using Intel.Unite.Common.Command.Serialize;

namespace AppLauncherHubModule.Models
{
    class TeldetoFileMessage : CommandBase
    {
        public string FileName { get; set; }
        
        public string FileContent { get; set; }

        public TeldetoFileMessage(ICommandSerializer commandSerializer) : base(commandSerializer)
        {
        }

        /// <summary>
        /// Every property, FileName and FileContent included, goes into Data through the
        /// serializer. Guid.Parse reads the ModuleId constant on each call and would throw
        /// FormatException if that constant stopped being a GUID.
        /// </summary>
        public override Message ToMessage()
        {
            var message = new Message
            {
                Priority = MessagePriority.High,
                SourceId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                Data = CommandSerializer.Serialize(this),
                DataType = MessageDataType.Unicode,
                SourceModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                TargetId = MessageConstants.TargetBroadcastId,
                TargetModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId)
            };

            return message;
        }

        public override string PrintObject()
        {
            return GetType().Name ?? "";
        }
    }

    /// <summary>
    /// Carries only whether the app is running; its message is built the same way as the file
    /// message.
    /// </summary>
    class AppStateSync : CommandBase
    {
        public bool IsRunning { get; set; }

        public AppStateSync(ICommandSerializer commandSerializer) : base(commandSerializer)
        {
        }

        public override Message ToMessage()
        {
            var message = new Message
            {
                Priority = MessagePriority.High,
                SourceId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                Data = CommandSerializer.Serialize(this),
                DataType = MessageDataType.Unicode,
                SourceModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                TargetId = MessageConstants.TargetBroadcastId,
                TargetModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId)
            };

            return message;
        }

        public override string PrintObject()
        {
            return GetType().Name ?? "";
        }
    }

    public class TeldetoRequest : CommandBase
    {
        public TeldetoRequest(ICommandSerializer commandSerializer) : base(commandSerializer)
        {
        }

        public string MessageProperty { get; set; }

        /// <summary>
        /// Unlike the other three commands, this one leaves SourceId at its default and tags Data
        /// as ASCII rather than Unicode.
        /// </summary>
        public override Message ToMessage()
        {
            var message = new Message();
            message.Priority = MessagePriority.High;
            message.Data = CommandSerializer.Serialize(this);
            message.DataType = MessageDataType.Ascii;
            message.SourceModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId);
            message.TargetId = MessageConstants.TargetBroadcastId;
            message.TargetModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId);
            return message;
        }

        public override string PrintObject()
        {
            return GetType().Name ?? "";
        }
    }


    public class TeldetoResponse : CommandBase
    {
        public TeldetoResponse(ICommandSerializer commandSerializer) : base(commandSerializer)
        {
        }

        public string MessageProperty { get; set; }

        /// <summary>
        /// Same envelope as the file and state messages: Unicode data, with source, source module
        /// and target module all set to this module's id.
        /// </summary>
        public override Message ToMessage()
        {
            var message = new Message
            {
                Priority = MessagePriority.High,
                SourceId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                Data = CommandSerializer.Serialize(this),
                DataType = MessageDataType.Unicode,
                SourceModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId),
                TargetId = MessageConstants.TargetBroadcastId,
                TargetModuleId = Guid.Parse(Constants.ModuleConstants.ModuleId)
            };

            return message;
        }

        public override string PrintObject()
        {
            return GetType().Name ?? "";
        }
    }
}
