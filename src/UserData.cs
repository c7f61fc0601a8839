/// <summary>
/// The missions list as MissionCategories writes it to and reads it from XML.
/// </summary>
public class UserData
{
    public MissionPackData[] mission_pack_list;

    public struct MissionPackData
    {
        public MissionData mission1;
        public MissionData mission2;
        public MissionData mission3;
        public int vynil_reward;
        public int heroLvL_reward;
    }

    public struct MissionData
    {
        public MissionCategories.MissionType mission_type;
        public string Description;
        public string Armor;
        public int Value;
    }
}
