/*
 * Holds one level's result for saving: the finish time as a float and as a formatted string,
 * completion and medal flags, vinyl counts, whether the unlock and perfect notices were shown, and
 * a price. Through ISerializable, GetObjectData writes the fields under fixed string keys and the
 * special constructor reads them back, so the two key sets must match. SetScoretime is the only
 * shown way to set TotalTime, and it rebuilds the Time string at the same time.
 */
using UnityEngine;

[System.Serializable]
public class LevelScore : System.Runtime.Serialization.ISerializable  
{
	
	string time; // "minutes:seconds:miliseconds";
	float minutes;
	float seconds;
	float milis;
	float totalTime;
	bool completed;	
	bool intact;
	bool pegasus;
	bool vinyls;
	int vinylsCollected;
	int vinylsInLevel;
	bool unlockShown = false;
	bool perfectShown = false;

	int m_Price;

    public LevelScore()
    {
        // A new score starts with price -2. Price is not among the serialized values, so a score
        // rebuilt by the deserialization constructor has Price 0 instead.
        m_Price = -2;
    }

	public LevelScore(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		// SerializationInfo.GetValue throws when a key is absent, so every key read here must also
		// be written in GetObjectData. Lookup is by name, so the order of these reads does not
		// matter.
		time = (string)info.GetValue("time", typeof(string));
		minutes = (float)info.GetValue("minutes", typeof(float));
		seconds = (float)info.GetValue("seconds", typeof(float));
		milis = (float)info.GetValue("milis", typeof(float));
		totalTime = (float)info.GetValue("totalTime", typeof(float));
		completed = (bool)info.GetValue("completed", typeof(bool));	
		intact = (bool)info.GetValue("intact", typeof(bool));
		pegasus = (bool)info.GetValue("pegasus", typeof(bool));
		vinyls = (bool)info.GetValue("vinyls", typeof(bool));
		vinylsCollected = (int)info.GetValue("vinylsCollected", typeof(int));
		vinylsInLevel = (int)info.GetValue("vinylsInLevel", typeof(int));
		perfectShown = (bool)info.GetValue("perfectShown", typeof(bool));
		unlockShown = (bool)info.GetValue("unlockShown", typeof(bool));
	}	

	public string Time 
	{
		set{time = value;} 
		get{return time;}
	}
	public float TotalTime 
	{
		get{return totalTime;}
	}
	
	public bool Completed 
	{
		set{completed = value;} 
		get{return completed;} 
	}
	
	public bool Intact 
	{
		set{intact = value;} 
		get{return intact;} 
	}
	
	public bool PegasusFound 
	{
		set{pegasus = value;} 
		get{return pegasus;} 
	}
	
	public bool AllVinyls 
	{
		set{vinyls = value;} 
		get{return vinyls;} 
	}

	public int VinylsCollected 
	{
		set{vinylsCollected = value;} 
		get{return vinylsCollected;} 
	}
	
	public int VinylsInLevel 
	{
		set{vinylsInLevel = value;} 
		get{return vinylsInLevel;} 
	}
	
	public bool UnlockShown
	{
		set {unlockShown = value;} 
		get {return unlockShown;}
	}
	
	public bool PerfectShown
	{
		set {perfectShown = value;} 
		get {return perfectShown;}
	}

    public int Price
    {
        set {m_Price = value;}
        get {return m_Price;}
    }

	
	public void SetScoretime(float newTime) {
		totalTime = newTime;
		// Integer division of the truncated time gives whole minutes, and the rest splits into
		// whole seconds and hundredths. For 125.437: mins = 125 / 60 = 2, secs = (int)5.437 = 5,
		// ms = (int)(0.437 * 100) = 43, which gives "2:05:43". Minutes are not padded.
		int mins = ((int)newTime / 60);
        int secs = ((int)(newTime - (mins * 60)));
		int ms = ((int)((newTime - (mins * 60) - secs) * 100));
		time = mins.ToString("0") + ":" + secs.ToString("00") + ":" + ms.ToString("00");
	}
	
	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		info.AddValue("time", time, typeof(string));
		info.AddValue("minutes", minutes, typeof(float));
		info.AddValue("seconds", seconds, typeof(float));
		info.AddValue("milis", milis, typeof(float));
		info.AddValue("totalTime", totalTime, typeof(float));
		info.AddValue("completed", completed, typeof(bool));
		info.AddValue("intact", intact, typeof(bool));	
		info.AddValue("pegasus", pegasus, typeof(bool));
		info.AddValue("vinyls", vinyls, typeof(bool));
		info.AddValue("vinylsCollected", vinylsCollected, typeof(int));
		info.AddValue("vinylsInLevel", vinylsInLevel, typeof(int));	
		info.AddValue("unlockShown", unlockShown, typeof(bool));
		info.AddValue("perfectShown", perfectShown, typeof(bool));
	}	
}
