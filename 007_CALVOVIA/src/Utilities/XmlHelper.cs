/*
 * Round-trips objects through XmlSerializer using in-memory strings, building a new serializer for
 * T on each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace CALVOVIA.Utilities
{
    /// <summary>
    /// XML 序列化辅助类
    /// </summary>
    public static class XmlHelper
    {
        public static string SerializeClass<T>(T obj)
        {
            using (StringWriter writer = new StringWriter())
            {
                // Because the output goes to a StringWriter, the XML declaration states utf-16.
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T DeSerializeClass<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                // Malformed XML or a mismatched root element throws InvalidOperationException
                // instead of returning a default.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
