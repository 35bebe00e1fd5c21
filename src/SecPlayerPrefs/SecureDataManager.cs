/*
 * Persists one object of type T as an XML string under a key in SecurePlayerPrefs. The constructor
 * loads it at once: a missing key gives a new T, and otherwise the stored string is turned into
 * UTF-8 bytes and deserialized. Get returns that loaded object. Save serializes the given object,
 * stores it and calls SecurePlayerPrefs.Save, but does not replace the object that Get returns.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SecPlayerPrefs
{
	public class SecureDataManager<T> where T : new()
	{
		private T stats;
		string key;

		public SecureDataManager(string filename)
		{
			this.key = filename;
			stats = Load();
		}

		public T Get()
		{
			return stats;
		}

		T Load()
		{
			if (!SecurePlayerPrefs.HasKey(key))
			{
				// Nothing is deserialized here, so a first run never reaches the XML path.
				return new T();
			}


			string storedXmlData = SecurePlayerPrefs.GetString(key, string.Empty);
			return DeserializeObject(storedXmlData);
		}

		public void Save(T stats)
		{
			var xmlizedString = SerializeObject(stats);
			SecurePlayerPrefs.SetString(key, xmlizedString);
			SecurePlayerPrefs.Save();
		}

		string SerializeObject(T pObject)
		{
			MemoryStream memoryStream = new MemoryStream();
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			serializer.Serialize(xmlTextWriter, pObject);
			return UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
		}

		T DeserializeObject(string pXmlizedString)
		{
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			// A stored document that carries a DTD makes the read throw an exception instead of
			// being processed.
			XmlReader xmlReader = XmlReader.Create(memoryStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
			return (T)serializer.Deserialize(xmlReader);
		}

		static string UTF8ByteArrayToString(byte[] characters)
		{

			UTF8Encoding encoding = new UTF8Encoding();
			string constructedString = encoding.GetString(characters);
			return (constructedString);
		}

		static Byte[] StringToUTF8ByteArray(string pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			Byte[] byteArray = encoding.GetBytes(pXmlString);
			return byteArray;
		}
	}
}
