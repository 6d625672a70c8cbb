/*
 * Turns a serializable object into a byte array and back with BinaryFormatter, and deep-copies one
 * by round-tripping it through a memory stream.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ick {
public static class Serialize {
    public static Byte[] Encode<T>( T src ) {
        var bf = new BinaryFormatter();
        using(var ms = new MemoryStream()) {
            bf.Serialize( ms, src );
            return ms.ToArray();
        }
    }
    public static T Decode<T>( Byte[] src ) {
        var bf = new BinaryFormatter();
        using(var ms = new MemoryStream(src)) {
            return(T)bf.Deserialize( ms );
        }
    }
    public static T Clone<T>(T src) {
        var bf = new BinaryFormatter();
        using(var ms = new MemoryStream()) {
            bf.Serialize(ms, src);
            // The stream must be rewound after writing, or Deserialize would start at the end and
            // find no data.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return (T)bf.Deserialize(ms);
        }
    }
}// class
}// namespace
