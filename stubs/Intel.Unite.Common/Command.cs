// Stand-in for the hub's SDK: the message types that a module sends and receives, with only the
// members that this module calls. The hub supplies the real assembly.
using System;
using System.Text;
using Intel.Unite.Common.Command.Serialize;
using Newtonsoft.Json;

namespace Intel.Unite.Common.Command
{
    public enum MessagePriority
    {
        High
    }

    /// <summary>
    /// Values for Message.DataType, which is a plain int so that a module can add its own.
    /// </summary>
    public static class MessageDataType
    {
        public const int Ascii = 1;
        public const int Unicode = 2;
    }

    public static class MessageConstants
    {
        public static readonly Guid TargetBroadcastId = new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff");
    }

    public class Message
    {
        public MessagePriority Priority { get; set; }
        public Guid SourceId { get; set; }
        public Guid SourceModuleId { get; set; }
        public Guid TargetId { get; set; }
        public Guid TargetModuleId { get; set; }
        public int DataType { get; set; }
        public byte[] Data { get; set; }
    }

    public interface IMessageSender
    {
        bool TrySendMessage(Message message);
    }

    public abstract class CommandBase
    {
        protected CommandBase(ICommandSerializer commandSerializer)
        {
            CommandSerializer = commandSerializer;
        }

        /// <summary>
        /// Not public, so a serializer that writes public properties leaves it out of the data.
        /// </summary>
        protected ICommandSerializer CommandSerializer { get; }

        public abstract Message ToMessage();

        public abstract string PrintObject();
    }
}

namespace Intel.Unite.Common.Command.Serialize
{
    public interface ICommandSerializer
    {
        byte[] Serialize(object command);
    }

    /// <summary>
    /// Writes a command's public properties as UTF-8 JSON.
    /// </summary>
    public class JsonCommandSerializer : ICommandSerializer
    {
        public byte[] Serialize(object command)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(command));
        }
    }
}
