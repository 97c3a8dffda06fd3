using System.IO;
using System.Xml.Serialization;

namespace velterio.Services.Database
{
    /// <summary>
    /// Turns an exported file or form into XML text.
    /// </summary>
    public static class XMLProcessor
    {
        public static string Serialize(object item)
        {
            var serializer = new XmlSerializer(item.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, item);
                return writer.ToString();
            }
        }
    }
}
