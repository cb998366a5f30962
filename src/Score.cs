/*
 * Maps scoreboard XML to objects: each Score keeps name, score, rank, facebookId and pid as
 * strings, and ScoreContainer holds the status, the player's own scoreUser entry and the list of
 * score entries.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

public class Score {


	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("score")]
	public string score;
	[XmlAttribute("rank")]
	public string rank;
	[XmlAttribute("facebookId")]
	public string facebookId;
	[XmlAttribute("pid")]
	public string playerId;

}

[XmlRoot("message")]
public class ScoreContainer {

	[XmlAttribute("status")]
	public string status;

	[XmlElement("scoreUser")]
	public Score userScore;
	
	[XmlElement("score")]
	public List<Score> scores;
	
	public void Save(string path){
		var serializer = new XmlSerializer(typeof(ScoreContainer));
		// FileMode.Create overwrites any existing file at path, so each save replaces the previous
		// contents.
		using(var stream = new FileStream(path, FileMode.Create)){
			serializer.Serialize(stream,this);
		}
	}
	
	public static ScoreContainer Load(string fileName){
		var serializer = new XmlSerializer(typeof(ScoreContainer));
		
		// The name is a Resources path, loaded as a TextAsset whose text is then parsed.
		TextAsset asset = Resources.Load(fileName) as TextAsset;
		
		using(StringReader reader = new StringReader(asset.text)){
			return serializer.Deserialize(reader) as ScoreContainer;
		}
	}
	
	public static ScoreContainer LoadFromText(string text){
		var serializer = new XmlSerializer(typeof(ScoreContainer));
		var settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as ScoreContainer;
	}
}
