/*
 * Creates the main, offline and custom track folders if they are missing, and lists the .trk files
 * in each as bare names. Files whose names contain spaces are renamed to use underscores. The
 * offline list is read from a tracks.txt index when one exists. A worker thread turns a raw list
 * into display names, keeps the raw entries in LongTrackList, and sets IsTaskComplete for callers
 * to poll.
 */
using UnityEngine;
using System.IO;
using System.Threading;

public class TrackRepository : MonoBehaviour
{
    private Track track;

    private Thread myThread;
    /// <summary>
    /// Set false when ProcessTrackList starts a run and true by the worker when it ends, so results
    /// are only read after a run finishes.
    /// </summary>
    private bool taskComplete = false;
    private string[] trackList;
    private string[] longTrackList;
    /// <summary>
    /// Set in Awake to whichever instance woke last; null until then.
    /// </summary>
    private static TrackRepository myInstance;

    public bool IsTaskComplete
    {
        get { return taskComplete; }
    }
    public string[] TrackList
    {
        get { return trackList; }
    }
	public string[] LongTrackList
	{
		get { return longTrackList; }
	}
	public static TrackRepository Instance
	{
		get { return myInstance; }
	}
	
	void Awake()
	{
		myInstance = this;
		
		// Every path used by the list methods comes from this Track, so Awake must run before
		// them.
		this.track = new Track();
		
		if(!Directory.Exists(track.GetDirectoryPath()))
			Directory.CreateDirectory(track.GetDirectoryPath());
		
		if(!Directory.Exists(track.GetOfflineDirectoryPath()))
			Directory.CreateDirectory(track.GetOfflineDirectoryPath());
		
		if(!Directory.Exists(track.GetCustomDirectoryPath()))
			Directory.CreateDirectory(track.GetCustomDirectoryPath());
	}
	public string[] GetTrackList()
	{
		if(!Directory.Exists(track.GetDirectoryPath()))
			Directory.CreateDirectory(track.GetDirectoryPath());
		
		string[] tempTrackList;
		
		tempTrackList = Directory.GetFiles(track.GetDirectoryPath(), "*.trk");
		for(int i = 0; i < tempTrackList.Length; i++)
		{
			// Example: "C:\x\My Track.trk" becomes "C:/x/My Track.trk", then "My Track.trk", then
			// "My Track"; the file is renamed to My_Track.trk, but the returned entry keeps the
			// space.
			tempTrackList[i] = tempTrackList[i].Replace("\\", "/");
			tempTrackList[i] = tempTrackList[i].Substring(tempTrackList[i].LastIndexOf("/") + 1);
			tempTrackList[i] = tempTrackList[i].Remove(tempTrackList[i].IndexOf(".trk"));
			
			// Be sure no bad name exist
			if(tempTrackList[i].IndexOf(" ") != -1)
				File.Move(track.GetDirectoryPath() + "/" + tempTrackList[i] + ".trk", track.GetDirectoryPath() + "/" + tempTrackList[i].Replace(" ", "_") + ".trk");
		}
		
		return tempTrackList;
	}
	public string[] GetOnlineTrackList()
	{
		if(!Directory.Exists(track.GetOfflineDirectoryPath()))
			Directory.CreateDirectory(track.GetOfflineDirectoryPath());
		
		string[] tempTrackList = null;
		
		if(File.Exists(track.GetOfflineDirectoryPath() + "/tracks.txt"))
		{
			// Each line of the index becomes one entry as read, split only on '\n' and not
			// trimmed; no file is renamed on this path.
			tempTrackList = File.ReadAllText(track.GetOfflineDirectoryPath() + "/tracks.txt").Split('\n');
		}
		else
		{
			tempTrackList = Directory.GetFiles(track.GetOfflineDirectoryPath(), "*.trk");
			
			for(int i = 0; i < tempTrackList.Length; i++)
			{
				tempTrackList[i] = tempTrackList[i].Replace("\\", "/");
				tempTrackList[i] = tempTrackList[i].Substring(tempTrackList[i].LastIndexOf("/") + 1);
				tempTrackList[i] = tempTrackList[i].Remove(tempTrackList[i].IndexOf(".trk"));
				
				// Be sure no bad name exist
				if(tempTrackList[i].IndexOf(" ") != -1)
					File.Move(track.GetOfflineDirectoryPath() + "/" + tempTrackList[i] + ".trk", track.GetOfflineDirectoryPath() + "/" + tempTrackList[i].Replace(" ", "_") + ".trk");
			}
		}
		
		return tempTrackList;
	}
	public string[] GetCustomTrackList()
	{
		if(!Directory.Exists(track.GetCustomDirectoryPath()))
			Directory.CreateDirectory(track.GetCustomDirectoryPath());
		
		string[] tempTrackList;
		
		tempTrackList = Directory.GetFiles(track.GetCustomDirectoryPath(), "*.trk");
		for(int i = 0; i < tempTrackList.Length; i++)
		{
			tempTrackList[i] = tempTrackList[i].Replace("\\", "/");
			tempTrackList[i] = tempTrackList[i].Substring(tempTrackList[i].LastIndexOf("/") + 1);
			tempTrackList[i] = tempTrackList[i].Remove(tempTrackList[i].IndexOf(".trk"));
			
			// Be sure no bad name exist
			if(tempTrackList[i].IndexOf(" ") != -1)
				File.Move(track.GetCustomDirectoryPath() + "/" + tempTrackList[i] + ".trk", track.GetCustomDirectoryPath() + "/" + tempTrackList[i].Replace(" ", "_") + ".trk");
		}
		
		return tempTrackList;
	}
    public void ProcessTrackList(string[] trackList)
    {
        // if last thread not finished -- stop it and wait for it to end
        if (myThread != null) {
            // The earlier run is stopped and waited for so two workers never write trackList and
            // longTrackList at the same time.
            myThread.Abort();
            myThread.Join();
        }

        this.taskComplete = false;
        // The caller's array is kept and overwritten in place by the worker, so the caller's own
        // array changes too.
        this.trackList = trackList;

        // Start a new thread
        myThread = new Thread(new ThreadStart(ProcessList));
        myThread.Start();
    }
    void ProcessList()
    {
        longTrackList = new string[trackList.Length];
		
        for (int i = 0; i < longTrackList.Length; i++)
        {
            longTrackList[i] = trackList[i];
            // Example: "My_Track.trk | 12" is kept whole in longTrackList, splits to "My_Track.trk
            // ", trims to "My_Track.trk", is cut at ".trk" to "My_Track", and ends as "My Track".
            trackList[i] = longTrackList[i].Split('|')[0];
            trackList[i] = trackList[i].Trim();
            if (trackList[i].IndexOf(".trk") != -1)
                trackList[i] = trackList[i].Substring(0, trackList[i].IndexOf(".trk"));
            trackList[i] = trackList[i].Replace("_", " ");
        }

        // let main thread know that this thread has finished
        this.taskComplete = true;
    }
}
/// <summary>
/// Seven placements, grouped as a top row of three, one centred value and a bottom row of three.
/// </summary>
public enum MobclixAdPlacement
{
	TopLeft, TopCenter, TopRight,
	Centered,
	BottomLeft, BottomCenter, BottomRight
}
public enum MobclixAndroidAd
{
	Size320x50, Size300x250
}
