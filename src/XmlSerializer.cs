/*
 * ISerializer built on System.Xml.Serialization. SerializeToString writes T through a
 * StringWriter. DeserializeFromString reads it back through an XmlReader that prohibits DTDs and
 * has no resolver, so a document carrying a DTD throws and no external resource is fetched.
 * DeepCopy round-trips through that text, and Ext reports .xml.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XmlSerializer<T> : ISerializer<T> where T : class
{
    public string SerializeToString(T objectToSerialize)
    {
        using (StringWriter textWriter = new StringWriter())
        {
            ToXml(objectToSerialize, textWriter);
            // StringWriter reports UTF-16, so the XML declaration produced here names utf-16 as
            // its encoding.
            return textWriter.ToString();
        }
    }

    public T DeserializeFromString(string objectData)
    {
        return (T)DeserializeFromString(objectData, typeof(T));
    }

    /// <summary>
    /// Takes the target type at run time and builds a new XmlSerializer on each call. The generic
    /// overload passes typeof(T) and casts the result.
    /// </summary>
    public static object DeserializeFromString(string objectData, Type type)
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(type);
        object result = null;
        // Prohibit makes the reader throw on any DTD, and a null resolver stops lookups of outside
        // entities or schemas.
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        using (TextReader reader = new StringReader(objectData))
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            result = serializer.Deserialize(xmlReader);
        }
        return result;
    }

    void ToXml(T objectToSerialize, Stream stream)
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
        serializer.Serialize(stream, objectToSerialize);
    }

    void ToXml(T objectToSerialize, StringWriter writer)
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
        serializer.Serialize(writer, objectToSerialize);
    }

    public string Ext {get {return ".xml";}}

    public T DeepCopy(T objectToCopy)
    {
        return DeserializeFromString(SerializeToString(objectToCopy));
    }
}
