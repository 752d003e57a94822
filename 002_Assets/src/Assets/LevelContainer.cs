using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Root element LevelCollection, holding a Levels list of Level elements.
/// </summary>
[XmlRoot("LevelCollection")]
public class LevelContainer{

	[XmlArray("Levels")]
	[XmlArrayItem("Level")]
	
	public Level[] Levels;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
	
	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(LevelContainer));
		// FileMode.Create overwrites any existing file at path.
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	public static LevelContainer Load(string path)
	{
		var serializer = new XmlSerializer(typeof(LevelContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			var settings = new XmlReaderSettings();
			// With no resolver, external resources the XML refers to are not fetched.
			settings.XmlResolver = null;
			// Malformed XML throws InvalidOperationException rather than returning null.
			return serializer.Deserialize(XmlReader.Create(stream, settings)) as LevelContainer;
		}
	}
	
	//Load with text/string variable
	public static LevelContainer LoadFromText(string text) 
	{
		var serializer = new XmlSerializer(typeof(LevelContainer));
		var settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as LevelContainer;
	}
}

/// <summary>
/// One level's settings; fields without attributes map to child elements of the same name.
/// </summary>
public class Level{
	
	/// <summary>
	/// Read from the name attribute, not a child element.
	/// </summary>
	[XmlAttribute("name")]
	public string Name;
	public string GoalText;
	public string Board;
	public int NumberofAttackersShown;
	public string Attackers;
	public string Directions;
	public string RangeOfAttackers;
	public string RangeOfDirections;
	public int Moves;
	public int InfectTo;
	public int GoalAmountToWin1;
	public int HasGoal2; //Should be 1 or 0 >> Second Goal
	public int InfectTo2;
	public int GoalAmountToWin2; //>>Second Goal		
	public int HasGoal3; //Should be 1 or 0 >> Third Goal
	public int InfectTo3;
	public int GoalAmountToWin3; //>>Third Goal
	public int BeakerLevel1;
	public int BeakerLevel2;
	public int BeakerLevel3;
	public string LevelBackground;
	public float BombTime;
	public int HasTutorial; //Should be 1 or 0 >> Tutorial
	//Tutorial Messages in a sub class
		[XmlArray("Tutorial")]
		[XmlArrayItem("Message")]
		
		public TutorialMessage[] TutorialMessages;
	
	}

//A tutorial message of a level, in its <Tutorial> list
public class TutorialMessage{

	public string Text;
	public string Audio; //name in Resources
	public string Pointer; //name in Resources
	public float TextAreaPositionX;
	public float TextAreaPositionY;
	public float TextAreaWidth;
	public float TextAreaHeight;
	public int HasPointer; //Should be 1 or 0 >> Pointer shown
	public float PointerWidth;
	public float PointerHeight;
	public float PointerPositionX;
	public float PointerPositionY;
	public float PointerScaleY;
	public int ChangeGameState; //Should be 1 or 0 >> the click attacks
	public string GameState; //"Playing"
}
