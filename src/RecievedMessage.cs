/*
 * Parses an XML reply whose root is message into an object holding only its status attribute, with
 * external resolution switched off.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("message")]
public class RecievedMessage {
	[XmlAttribute("status")]
	public string status;

	public static RecievedMessage LoadFromText(string text) {
		
		XmlSerializer serializer = new XmlSerializer(typeof(RecievedMessage));
		
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as RecievedMessage;
	}
}
