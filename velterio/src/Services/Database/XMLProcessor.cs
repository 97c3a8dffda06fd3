using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace velterio.Services.Database
{
    /// <summary>
    /// Turns an exported file or form into XML text, declared as UTF-8 as WriteToFileService writes it.
    /// </summary>
    public static class XMLProcessor
    {
        public static string Serialize(object item)
        {
            var serializer = new XmlSerializer(item.GetType());
            using (var writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, item);
                return writer.ToString();
            }
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
