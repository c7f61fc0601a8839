/*
 * Holds the list of mission packs that the editor works on, and writes it to or reads it from an
 * XML file. Save copies each pack's three missions and two rewards into a new UserData, serializes
 * it with XmlSerializer into a UTF-8 string kept in _data, and then overwrites the file with that
 * string. Load reads the file into _data and deserializes it into savedData when the text is not
 * empty, and LoadToEditor then rebuilds mission_pack_list from savedData. The component registers
 * itself with GameManager in Awake and unregisters in OnDestroy.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public class MissionCategories : MonoBehaviour 
{
	/// <summary>
	/// Values start at none = 0 and count up by one in declaration order, so inserting a member
	/// shifts the number of every later member.
	/// </summary>
	public enum MissionType
	{
		none = 0,
		Beat_X_wimpy_minions,
		Beat_X_helmet_minions,
		Beat_X_minions_with_your_Y_sword,
		Jump_Over_X_cart_minions,
		Break_X_objects,												
		Break_X_objects_over_a_level,
		Get_naked_X_times,
		Funk_a_Titan_without_a_single_fail,
		Run_over_X_meters,
		Jump_X_times,
		Jump_X_times_over_a_level,
		Finish_X_levels_armored,
		Finish_X_levels_naked,
		Swing_over_X_hangers,
		Perform_X_wall_jumps,
		Slide_over_X_meters,
		Fly_over_X_meters_on_Pegasus,
		Get_crashed_X_times_riding_Pegasus,
		Collect_X_vinyls,
		Find_X_Pegasus_Idols,
		Collect_X_vinyls_riding_Pegasus,
		Survive_X_meters_riding_Pegasus,								
		Complete_a_level_with_the_Y_helmet,
		Beat_a_Grunt_without_a_single_fail,
		Burst_X_magic_doors,
	}

	private UserData savedData;
	private string _data;

	/// <summary>
	/// Starts with one null slot. LoadToEditor replaces the whole array with one sized to the saved
	/// list, and Save writes as many packs as this array holds.
	/// </summary>
	public MissionPack[] mission_pack_list = new MissionPack[1];
	/// <summary>
	/// This is a relative name, so File and FileInfo resolve it against the process's current
	/// directory.
	/// </summary>
	private string _FileName = "SaveMissionsValues.xml";
	
	private string UTF8ByteArrayToString(byte[] characters) 
	{
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		return encoding.GetString(characters);
	}
	private byte[] StringToUTF8ByteArray(string pXmlString) 
	{
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetBytes(pXmlString);
	}
	
	/// <summary>
	/// Always builds the serializer for UserData, whatever the runtime type of pObject, and returns
	/// the written bytes decoded back into a string.
	/// </summary>
	private string SerializeObject(object pObject) 
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, pObject);
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		return UTF8ByteArrayToString(memoryStream.ToArray());
	}
	
	private object DeserializeObject(string pXmlizedString) 
	{
		XmlSerializer xs = new XmlSerializer(typeof(UserData));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		
		return xs.Deserialize(memoryStream);
	}
	/// <summary>
	/// Any existing file is deleted before writing, so each save fully replaces the previous
	/// contents with _data.
	/// </summary>
	private void CreateXML(string filename)
	{
        StreamWriter writer;
        var info = new FileInfo(filename);
        if (!info.Exists)
        {
            writer = info.CreateText();
        }
        else
        {
            info.Delete();
            writer = info.CreateText();
        }
		writer.Write(_data);
		writer.Close();
	}
	
	/// <summary>
	/// A missing file is first created empty, so _data becomes an empty string instead of the read
	/// failing; Load relies on this to skip deserialization.
	/// </summary>
	private void LoadXML(string path)
	{
        if (!File.Exists(path))
            File.CreateText(path).Close();

		StreamReader reader = File.OpenText(path);
		string info = reader.ReadToEnd();
		reader.Close();
        _data = info;
	}
	
	// Use this for initialization
	void Awake () 
	{
        GameManager.Instance.RegisterMissionCategories(this);
        
	}
	
	void Start () 
	{
	
	}

	void OnDestroy()
	{
		GameManager.Instance.UnregisterMissionCategories(this);
	}
	
	public void Load()
	{
		LoadXML(_FileName);
		// On an empty file savedData is not touched, so data from an earlier load stays in place.
		if(_data.ToString() != string.Empty)
		{
			savedData = (UserData)DeserializeObject(_data);
		}
	}

	public void LoadToEditor()
	{
		Load ();		
		// Nothing saved yet (no file, or an empty one) leaves the editor list as it is.
		if (savedData == null)
			return;
		// Packs beyond the saved count are dropped. Shown and progress_mission keep the Mission
		// constructor's defaults (false and 0) because they are not stored.
		mission_pack_list = new MissionPack[savedData.mission_pack_list.Length];
		
		for (int i = 0; i < savedData.mission_pack_list.Length ; i++) 
		{
			mission_pack_list[i]                       = new MissionPack();

			mission_pack_list[i].Mission1              = new Mission();
			// Converts through the member's name: a saved Jump_X_times parses back to
			// MissionType.Jump_X_times, and a name that MissionType lacks makes Enum.Parse throw.
			mission_pack_list[i].Mission1.mission_type = (MissionType)System.Enum.Parse(typeof(MissionType),savedData.mission_pack_list[i].mission1.mission_type.ToString());
			mission_pack_list[i].Mission1.ID_Description = savedData.mission_pack_list[i].mission1.Description;
			mission_pack_list[i].Mission1.ID_Armor = savedData.mission_pack_list[i].mission1.Armor;
			mission_pack_list[i].Mission1.value        = savedData.mission_pack_list[i].mission1.Value;


			mission_pack_list[i].Mission2              = new Mission();
			mission_pack_list[i].Mission2.mission_type = (MissionType)System.Enum.Parse(typeof(MissionType),savedData.mission_pack_list[i].mission2.mission_type.ToString());
			mission_pack_list[i].Mission2.ID_Description = savedData.mission_pack_list[i].mission2.Description;
			mission_pack_list[i].Mission2.ID_Armor = savedData.mission_pack_list[i].mission2.Armor;
			mission_pack_list[i].Mission2.value        = savedData.mission_pack_list[i].mission2.Value;

			mission_pack_list[i].Mission3              = new Mission();
			mission_pack_list[i].Mission3.mission_type = (MissionType)System.Enum.Parse(typeof(MissionType),savedData.mission_pack_list[i].mission3.mission_type.ToString());
			mission_pack_list[i].Mission3.ID_Description = savedData.mission_pack_list[i].mission3.Description;
			mission_pack_list[i].Mission3.ID_Armor = savedData.mission_pack_list[i].mission3.Armor;
			mission_pack_list[i].Mission3.value        = savedData.mission_pack_list[i].mission3.Value;
			
			mission_pack_list[i].Vynil_Reward = savedData.mission_pack_list[i].vynil_reward;
			mission_pack_list[i].Hero_LvL_reward = savedData.mission_pack_list[i].heroLvL_reward;
			
		}
	}
	
	public void Save()
	{
		// A fresh UserData is built on every save, so nothing from an earlier Load reaches the
		// file; only the fields copied below are written.
		savedData = new UserData();
		savedData.mission_pack_list  = new UserData.MissionPackData[mission_pack_list.Length];
		
		for (int i = 0; i < mission_pack_list.Length ; i++) 
		{
			savedData.mission_pack_list [i].mission1.mission_type = mission_pack_list[i].Mission1.mission_type;
			savedData.mission_pack_list [i].mission1.Description = mission_pack_list[i].Mission1.ID_Description;
			savedData.mission_pack_list [i].mission1.Armor = mission_pack_list[i].Mission1.ID_Armor;
			savedData.mission_pack_list [i].mission1.Value = mission_pack_list[i].Mission1.value;
			
			savedData.mission_pack_list [i].mission2.mission_type     = mission_pack_list[i].Mission2.mission_type;
			savedData.mission_pack_list [i].mission2.Description = mission_pack_list[i].Mission2.ID_Description;
			savedData.mission_pack_list [i].mission2.Armor = mission_pack_list[i].Mission2.ID_Armor;
			savedData.mission_pack_list [i].mission2.Value = mission_pack_list[i].Mission2.value;
			
			savedData.mission_pack_list [i].mission3.mission_type     = mission_pack_list[i].Mission3.mission_type;
			savedData.mission_pack_list [i].mission3.Description = mission_pack_list[i].Mission3.ID_Description;
			savedData.mission_pack_list [i].mission3.Armor = mission_pack_list[i].Mission3.ID_Armor;
			savedData.mission_pack_list [i].mission3.Value = mission_pack_list[i].Mission3.value;

			savedData.mission_pack_list [i].vynil_reward = mission_pack_list[i].Vynil_Reward;
			savedData.mission_pack_list [i].heroLvL_reward = mission_pack_list[i].Hero_LvL_reward;
		}
		
		// Serialize into _data first, because CreateXML writes whatever _data holds.
		_data = SerializeObject(savedData);
		CreateXML(_FileName);
		Debug.Log(_data);
	}
}

/// <summary>
/// Of these fields, only mission_type, ID_Description, ID_Armor and value are carried through Save
/// and LoadToEditor; Shown and progress_mission are not saved.
/// </summary>
[System.Serializable]
public class Mission
{
    public MissionCategories.MissionType mission_type;
    public string ID_Description = "Description";
    public int value ;
    public string ID_Armor = "Standard";
    public bool Shown;
    public float progress_mission;

    /// <summary>
    /// Sets the same defaults as the field initializers.
    /// </summary>
    public Mission()
    {
		ID_Description = "Description";
        ID_Armor = "Standard";
        value = 0;
        Shown = false;
        progress_mission = 0;
    }

    public Mission(MissionCategories.MissionType _mission_type, string _idDescription, string _idArmor, ushort _idValue)
    { 
    }

}


/// <summary>
/// Holds PACK_SIZE missions plus a vinyl reward and a hero level reward. The private fields carry
/// SerializeField so that Unity's serializer still stores them.
/// </summary>
[System.Serializable]
public class MissionPack
{
    public const int PACK_SIZE = 3;
	
	[SerializeField]
    private int vynil_reward;
	[SerializeField]
    private int heroLvL_reward;
	[SerializeField]
	private Mission[] missions = new Mission[PACK_SIZE];


    /// <summary>
    /// Fills every slot, so Mission1 to Mission3 are not null on a new pack.
    /// </summary>
    public MissionPack()
    {
        vynil_reward = 0;
        heroLvL_reward = 0;

        for (int i = 0; i < PACK_SIZE; i++)
        {
			missions[i] = new Mission();
		}
		
    }

	/// <summary>
	/// Mission1, Mission2 and Mission3 map to slots 0, 1 and 2 of missions.
	/// </summary>
	public Mission Mission1 
	{
		get
		{
			return missions[0];
		}
		set
		{
			missions[0] = value;
		}
	}
	public Mission Mission2
	{
		get
		{
			return missions[1];
		}
		set
		{
			missions[1] = value;
		}
	}
	public Mission Mission3
	{
		get
		{
			return missions[2];
		}
		set
		{
			missions[2] = value;
		}
	}

	/// <summary>
	/// Returns the internal array itself, so assigning its elements changes this pack.
	/// </summary>
	public Mission[] Missions
	{
		get
		{
			return missions;
		}
	}

	public int Vynil_Reward
	{
		get
		{
			return vynil_reward;
		}set
		{
			vynil_reward = value;
		}
	}


	public int Hero_LvL_reward
	{
		get
		{
			return heroLvL_reward;
		}set
		{
			heroLvL_reward = value;
		}
	}
}
