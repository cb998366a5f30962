/*
 * Parses an XML message reply into its status attribute and an optional user element with id and
 * name attributes, with external XML resolution disabled while reading.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("message")]
public class RegisterInfo {
	[XmlAttribute("status")]
	public string status;
	[XmlElement("user")]
	public RegisteredUser registeredUser;
	
	public static RegisterInfo LoadFromText(string text) {
		
		XmlSerializer serializer = new XmlSerializer(typeof(RegisterInfo));
		
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as RegisterInfo;
	}
}

public class RegisteredUser{
	[XmlAttribute("id")]
	public string id;
	[XmlAttribute("name")]
	public string name;
}
