/*
 * Round-trips objects through BinaryFormatter using in-memory streams, so a serialized stream can
 * be handed straight back to deserialize.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace velterio.Helpers
{
    internal class ObjectByteConversionHelpers
    {
       
        public static MemoryStream SerializeToStream(object o)
        {
            IFormatter serializer = new BinaryFormatter();

            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, o);
            return stream;
        }

        public static object DeserializeFromStream(MemoryStream stream)
        {
            IFormatter serializer = new BinaryFormatter();

            // Rewinds first, since a freshly serialized stream sits at its end and would have
            // nothing left to read.
            stream.Seek(0, SeekOrigin.Begin);
            return serializer.Deserialize(stream);
        }
    }
}
