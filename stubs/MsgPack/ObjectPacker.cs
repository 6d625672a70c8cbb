// Replacement for the MsgPack library's MsgPack.ObjectPacker (the library is not here); only what src/ calls.
// Pack and Unpack hand the work on to the real MessagePack package: MessagePack's contractless resolver
// (public and private members, no attributes needed), and, for a class it cannot build (no constructor that
// matches its members), MsgPack.Serialization.FieldFormatter.
using MessagePack;
using MessagePack.Resolvers;
using MsgPack.Serialization;

namespace MsgPack
{
    public class ObjectPacker
    {
        static readonly MessagePackSerializerOptions s_Options = MessagePackSerializerOptions.Standard
            .WithResolver(CompositeResolver.Create(FieldFormatterResolver.Instance));

        public byte[] Pack<T>(T o)
        {
            return MessagePackSerializer.Serialize(o, s_Options);
        }

        public T Unpack<T>(byte[] buf)
        {
            using (var stream = new System.IO.MemoryStream(buf, false))
                return MessagePackSerializer.Deserialize<T>(stream, s_Options);
        }
    }
}
