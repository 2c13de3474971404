/*
 * Reads and writes an object of any type T as an XML file with XmlSerializer. Each method's using
 * block closes the file even when serialization throws.
 */
using System.IO;
using System.Xml.Serialization;

namespace TALTEREX 
{
    public static class XmlSerialize 
    {
        public static T LoadFromXml<T>(string filename) 
        {
            using (TextReader textReader = new StreamReader(filename)) 
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                // Deserialize throws InvalidOperationException when the XML does not match T.
                return (T)deserializer.Deserialize(textReader);
            }
        }


        public static void SaveToXml<T>(T serializableObject, string filename) 
        {
            // StreamWriter(filename) creates the file or overwrites an existing one.
            using( TextWriter textWriter = new StreamWriter(filename)) 
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(textWriter, serializableObject);
            }
        }
    }
}
