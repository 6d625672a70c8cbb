// Part of the MsgPack.ObjectPacker replacement (the MsgPack library is not here); not called by src/ directly.
// Resolves through MessagePack's ContractlessStandardResolverAllowPrivate. Where that resolver cannot make a
// formatter for a class (it finds no constructor matching the members, as for a class whose only constructor
// takes differently named arguments), FieldFormatter<T> packs the instance fields as a map of name to value
// and unpacks into an instance made without a constructor; the field values still go through MessagePack.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MsgPack.Serialization
{
    public sealed class FieldFormatterResolver : IFormatterResolver
    {
        public static readonly FieldFormatterResolver Instance = new FieldFormatterResolver();

        public IMessagePackFormatter<T> GetFormatter<T>() { return Cache<T>.Formatter; }

        static class Cache<T>
        {
            public static readonly IMessagePackFormatter<T> Formatter = Create();

            static IMessagePackFormatter<T> Create()
            {
                try
                {
                    IMessagePackFormatter<T> f = ContractlessStandardResolverAllowPrivate.Instance.GetFormatter<T>();
                    if (f != null) return f;
                }
                catch (TypeInitializationException)
                {
                    if (!typeof(T).IsClass || typeof(T).IsArray) throw;
                }
                return typeof(T).IsClass && !typeof(T).IsArray ? new FieldFormatter<T>() : null;
            }
        }
    }

    public sealed class FieldFormatter<T> : IMessagePackFormatter<T>
    {
        static readonly FieldInfo[] s_Fields = Collect();
        static readonly string[] s_Keys = Array.ConvertAll(s_Fields, f => f.DeclaringType.Name + "." + f.Name);
        static readonly MethodInfo s_Serialize = typeof(FieldFormatter<T>).GetMethod("SerializeField", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly MethodInfo s_Deserialize = typeof(FieldFormatter<T>).GetMethod("DeserializeField", BindingFlags.NonPublic | BindingFlags.Static);

        delegate void Writer(ref MessagePackWriter writer, object value, MessagePackSerializerOptions options);
        delegate object Reader(ref MessagePackReader reader, MessagePackSerializerOptions options);
        static readonly Dictionary<Type, Writer> s_Writers = new Dictionary<Type, Writer>();
        static readonly Dictionary<Type, Reader> s_Readers = new Dictionary<Type, Reader>();

        static FieldInfo[] Collect()
        {
            var list = new List<FieldInfo>();
            for (Type t = typeof(T); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) list.Add(f);
            return list.ToArray();
        }

        public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
        {
            if (value == null) { writer.WriteNil(); return; }
            writer.WriteMapHeader(s_Fields.Length);
            for (int i = 0; i < s_Fields.Length; i++)
            {
                writer.Write(s_Keys[i]);
                WriterFor(s_Fields[i].FieldType)(ref writer, s_Fields[i].GetValue(value), options);
            }
        }

        public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil()) return default(T);
            object result = FormatterServices.GetUninitializedObject(typeof(T));
            int count = reader.ReadMapHeader();
            for (int i = 0; i < count; i++)
            {
                int index = Array.IndexOf(s_Keys, reader.ReadString());
                if (index < 0) { reader.Skip(); continue; }
                FieldInfo field = s_Fields[index];
                field.SetValue(result, ReaderFor(field.FieldType)(ref reader, options));
            }
            return (T)result;
        }

        static Writer WriterFor(Type type)
        {
            lock (s_Writers)
            {
                Writer w;
                if (!s_Writers.TryGetValue(type, out w))
                    s_Writers[type] = w = (Writer)Delegate.CreateDelegate(typeof(Writer), s_Serialize.MakeGenericMethod(type));
                return w;
            }
        }

        static Reader ReaderFor(Type type)
        {
            lock (s_Readers)
            {
                Reader r;
                if (!s_Readers.TryGetValue(type, out r))
                    s_Readers[type] = r = (Reader)Delegate.CreateDelegate(typeof(Reader), s_Deserialize.MakeGenericMethod(type));
                return r;
            }
        }

        static void SerializeField<TField>(ref MessagePackWriter writer, object value, MessagePackSerializerOptions options)
        {
            options.Resolver.GetFormatterWithVerify<TField>().Serialize(ref writer, (TField)value, options);
        }

        static object DeserializeField<TField>(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            return options.Resolver.GetFormatterWithVerify<TField>().Deserialize(ref reader, options);
        }
    }
}
