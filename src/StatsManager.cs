/*
 * Holds global gameplay counters as public fields of one shared instance, built by the static
 * constructor before first use and reached through Instance.
 */
using UnityEngine;

public class StatsManager  {
	
	public int total_wimpy_killed = 0;
	public int total_helmet_killed = 0;
	public int total_shield_killed = 0;
	public int total_grunt_killed = 0;
	public int total_jumps = 0;
	public int total_deaths = 0;
	public int total_wallslides = 0;
	public int total_crashed_doors = 0;
	public int total_crashed_vessels = 0;
	
	
	private static StatsManager _instance;

    static StatsManager()
    {
		_instance = new StatsManager();
        _instance.Start();
    }

    public static StatsManager Instance
    {
        get { return _instance; }
    }

	private void Start()
	{
		
	}

	public void SaveStats(){}

	public void LoadStats(){}
	
}
