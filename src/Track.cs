/*
 * Holds one track (name, terrain index, point line, obstacles, best time, image bytes, author) and
 * moves it between memory and .trk binary files. Each constructor picks three platform-specific
 * directories for original, online and custom tracks. The Save and Load wrappers point the shared
 * path field at one of those directories and then call SaveTrackData or LoadTrackData, which build
 * the file name from path and trackName. LoadOnlineTrack parses the same layout from a byte array
 * given to the constructor, and GetTotalWeight also fills the totals that the two collider getters
 * return.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class Track {
	/// <summary>
	/// These are type codes for trackType. ORIGINAL_TYPE has no initializer, so it starts at 0, and
	/// all three are mutable static fields rather than constants.
	/// </summary>
	public static int ONLINE_TYPE = 1;
	public static int CUSTOM_TYPE = 2;
	public static int ORIGINAL_TYPE;

	public string trackName;
	public string verificationName;
	public string author;
	public Vector3[] trackLine;
	public int terrainIndex;
	public List<TrackObstacle> obstacles=null;
	public int trackType;
	public byte[] imageData;
	public float bestTime;
	
	
	private string trackDirectory;
	private string onlineTrackDirectory;
	private string customTrackDirectory;
	private string path;
	private string trackFile;
	private byte[] trackData;
	private int imgArraysize;

	private BinaryReader binReader;
	private BinaryWriter binWriter;
	
	
	
	/// <summary>
	/// Per-index counts read by GetTotalWeight, indexed by the number after the first hyphen in an
	/// obstacle name. Its 37 entries allow indices 0 to 36.
	/// </summary>
	private sbyte[] colliderArr = {1,1,2,
							      17,14,1,
								   1,1,10,
								   6,3,14,
								   3,4,1,
								   6,5,1,
								   3,2,1,
								   2,2,3,
								   6,7,25,
								   22,19,2,
								   2,16,3,
								   1,64,19,
								   1};

	
	private int totalStaticCollider;
	private int totalDynamicCollider;
	
	
	/// <summary>
	/// On iOS the directories sit under Library/Caches in the personal folder, and on Android under
	/// persistentDataPath. On every other platform they sit under Library/Application Support in
	/// the personal folder.
	/// </summary>
	public Track () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			customTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Custom Tracks";
			onlineTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Online Tracks";
			trackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Original Tracks";
		} else if (Application.platform == RuntimePlatform.Android) {
			customTrackDirectory = Application.persistentDataPath +"/Custom Tracks";
			onlineTrackDirectory = Application.persistentDataPath +"/Online Tracks";
			trackDirectory = Application.persistentDataPath +"/Original Tracks";
		} else {
			customTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
			onlineTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
			trackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		}
		obstacles = new List<TrackObstacle>();
		// path starts at the original-track directory whatever trackType is; the Save, Load and
		// Exists methods reassign it before use.
		path = trackDirectory;
		trackType = CUSTOM_TYPE;
	}
	
	public Track (string trackName, int trackType) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			customTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Custom Tracks";
			onlineTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Online Tracks";
			trackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Original Tracks";
		} else if (Application.platform == RuntimePlatform.Android) {
			customTrackDirectory = Application.persistentDataPath +"/Custom Tracks";
			onlineTrackDirectory = Application.persistentDataPath +"/Online Tracks";
			trackDirectory = Application.persistentDataPath +"/Original Tracks";
		} else {
			customTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
			onlineTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
			trackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		}

		this.trackName = trackName;
		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		this.trackType = trackType;
	}

	public Track (string trackName, byte[] trackData) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			customTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Custom Tracks";
			onlineTrackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Online Tracks";
			trackDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches") + "/Motorbike/Original Tracks";
		} else if (Application.platform == RuntimePlatform.Android) {
			customTrackDirectory = Application.persistentDataPath +"/Custom Tracks";
			onlineTrackDirectory = Application.persistentDataPath +"/Online Tracks";
			trackDirectory = Application.persistentDataPath +"/Original Tracks";
		} else {
			customTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
			onlineTrackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
			trackDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		}
		this.trackName = trackName;
		// The raw bytes are kept for LoadOnlineTrack, and nothing is parsed until that method
		// runs.
		this.trackData = trackData;
		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		trackType = ONLINE_TYPE;
	}
	
	
	public int GetTotalObstacles () {
		return obstacles.Count;
	}
	
	/// <summary>
	/// Adds 2 for each obstacle whose name contains Rock or Threadmill and 1 for any other, and
	/// recomputes the static and dynamic collider totals from zero along the way. For example, a
	/// static Rock-5 adds 2 to the weight and colliderArr[5] to the static total.
	/// </summary>
	public int GetTotalWeight () {
		 int weight = 0;
		this.totalStaticCollider = 0;
		totalDynamicCollider = 0;
			string[] tempStrArray = null;
			foreach (TrackObstacle ob in obstacles) {
				if (ob.name.Contains("Rock") || ob.name.Contains("Threadmill")) {
					weight += 2;
				}else {
					weight += 1;
				}
				
				// Each name must have a hyphen followed by an integer as its second segment,
				// because Convert.ToInt32 throws on text that is not a number.
				tempStrArray = ob.name.Split(new char[]{'-'});
				if (ob.isDynamic)
					totalDynamicCollider += colliderArr[Convert.ToInt32(tempStrArray[1])];
				else
					totalStaticCollider += colliderArr[Convert.ToInt32(tempStrArray[1])];
					
			}
		
		return weight;
	}
	
	/// <summary>
	/// Returns the total from the last GetTotalWeight call, or 0 before any call; the dynamic
	/// getter below works the same way.
	/// </summary>
	public int GetTotalStaticColliders () {
		return totalStaticCollider;
	}
	
	public int GetTotalDynamicColliders () {
		return totalDynamicCollider;
	}
	
	/// <summary>
	/// Appends to the existing obstacle list instead of replacing it, and each new obstacle's
	/// trackID is the current terrainIndex.
	/// </summary>
	public void SetObstacles (GameObject[] obstacles, bool[] dynamics) {
		
		TrackObstacle tempObs = null;
		int index = 0;
		foreach (GameObject obj in obstacles) {
			// Skipped objects do not advance index, so dynamics[k] belongs to the k-th object
			// kept, not the k-th object in the array.
			if (obj.name.Contains ("_Out"))
				continue;
			tempObs = new TrackObstacle(obj.name, terrainIndex);
			
			tempObs.position[0] = obj.transform.position.x;
			tempObs.position[1] = obj.transform.position.y;
			tempObs.position[2] = obj.transform.position.z;
			
			tempObs.rotation[0] = obj.transform.eulerAngles.x;
			tempObs.rotation[1] = obj.transform.eulerAngles.y;
			tempObs.rotation[2] = obj.transform.eulerAngles.z;
			
			tempObs.isDynamic = dynamics[index++];
			
			// Only the x component of localScale is stored.
			tempObs.scale = obj.transform.localScale.x;
			
			this.obstacles.Add(tempObs);
		}
	}
	
	public void SaveTrack () {
			path = trackDirectory;
			SaveTrackData ();
	}
	
	public void SaveOnlineTrack () {
			path = onlineTrackDirectory;
			SaveTrackData ();
			
			// trackFile is set inside SaveTrackData, so marking the file as no-backup on iOS has
			// to come after the save.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				FileModifier.AddNoBackup(trackFile);
			}
	}
	
	public void SaveCustomTrack () {
			path = customTrackDirectory;
			SaveTrackData ();
	}
	
	/// <summary>
	/// FileMode.Create overwrites any file with the same name. The write order is the file layout
	/// and must match LoadTrackData and LoadOnlineTrack field for field: name, terrain index, point
	/// count and points, obstacle count and obstacles, best time, image length and bytes, then
	/// author.
	/// </summary>
	public void SaveTrackData () {
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		trackFile = path+"/"+ trackName +".trk";
		
		binWriter = new BinaryWriter(File.Open(trackFile, FileMode.Create));
		
		// BinaryWriter writes strings with a length prefix, which ReadString expects on load; a
		// null trackName or author makes Write throw.
		binWriter.Write(trackName);
		binWriter.Write(terrainIndex);
		binWriter.Write(trackLine.Length);
		for (int i=0;i<trackLine.Length;i++) {
			binWriter.Write(trackLine[i].x);
			binWriter.Write(trackLine[i].y);
			binWriter.Write(trackLine[i].z);
		}
		binWriter.Write(obstacles.Count);
		foreach (TrackObstacle ob in obstacles) {
			binWriter.Write(ob.name);
			binWriter.Write(ob.trackID);
			binWriter.Write(ob.position[0]);
			binWriter.Write(ob.position[1]);
			binWriter.Write(ob.position[2]);
			binWriter.Write(ob.rotation[0]);
			binWriter.Write(ob.rotation[1]);
			binWriter.Write(ob.rotation[2]);
			binWriter.Write(ob.isDynamic);
			binWriter.Write(ob.scale);
		}
		binWriter.Write(bestTime);
		// imageData must be set before saving, and its length is written first so the reader knows
		// how many bytes to take.
		imgArraysize = imageData.Length;
		binWriter.Write(imgArraysize);
		binWriter.Write(imageData);
		binWriter.Write(author);
		
		binWriter.Close();
	}

	public bool LoadTrack () {
		path=trackDirectory;
		return LoadTrackData();
	}

	public bool LoadOfflineTrack () {
		path = onlineTrackDirectory;

		// OnlineTrackExists also points path at the online directory, so when no file exists this
		// returns false without touching the obstacle list.
		if (!OnlineTrackExists())
			return false;
		
		return LoadTrackData();
	}
	
	public bool LoadCustomTrack () {
		path = customTrackDirectory;
		return LoadTrackData();
	}
	
	/// <summary>
	/// Returns true only after every field up to the author has been read. A missing file, a
	/// truncated file or a stored name that differs from trackName gives false, and the exception
	/// message is logged.
	/// </summary>
	public bool LoadTrackData () {
		trackFile = path+"/"+ trackName +".trk";
		bool status=false;
		// Obstacles are cleared before the file is checked, so a failed load leaves an empty or
		// partly filled list. Fields already read, such as terrainIndex, keep their new values.
		obstacles.Clear();
		if (File.Exists(trackFile)) {
			binReader = new BinaryReader(File.Open(trackFile, FileMode.Open));
			try {
				verificationName = binReader.ReadString();
				
				// The first string in the file must equal trackName, so a renamed file fails here
				// and the general catch logs the message.
				if (!verificationName.Equals(trackName)) {
					throw new Exception("FileNameHasChanged");
				}
				
				terrainIndex = binReader.ReadInt32();
				
				int trackLineLength = binReader.ReadInt32();
				trackLine = new Vector3[trackLineLength];
				for (int i=0; i<trackLineLength; i++) {
					trackLine[i]=new Vector3(binReader.ReadSingle(),binReader.ReadSingle(),binReader.ReadSingle());
				}
				
				int obstacleSize = binReader.ReadInt32();
				for (int i=0; i<obstacleSize; i++) {
					TrackObstacle tempTrackObs = new TrackObstacle();
					
					tempTrackObs.name = binReader.ReadString();
					tempTrackObs.trackID = binReader.ReadInt32();
					tempTrackObs.position[0] = binReader.ReadSingle();
					tempTrackObs.position[1] = binReader.ReadSingle();
					tempTrackObs.position[2] = binReader.ReadSingle();
					tempTrackObs.rotation[0] = binReader.ReadSingle();
					tempTrackObs.rotation[1] = binReader.ReadSingle();
					tempTrackObs.rotation[2] = binReader.ReadSingle();
					tempTrackObs.isDynamic = binReader.ReadBoolean();
					tempTrackObs.scale = binReader.ReadSingle();
					obstacles.Add(tempTrackObs);
				}
				bestTime = binReader.ReadSingle();

				imgArraysize = binReader.ReadInt32();
				imageData = binReader.ReadBytes(imgArraysize);
				author = binReader.ReadString();
				status = true;
				
			} catch (EndOfStreamException e) {
				Debug.Log(e.Message);
			} catch (Exception e2) {
				Debug.Log(e2.Message);
			}finally {
				binReader.Close();
			}
		}
		
		return status;
	}
	
	/// <summary>
	/// Parses trackData from memory, with the same layout and name check as LoadTrackData.
	/// </summary>
	public bool LoadOnlineTrack () {
		bool status = false;
		
		MemoryStream ms = new MemoryStream(trackData);
		binReader = new BinaryReader(ms);
		// As with file loading, obstacles are cleared first, so a failure can leave a partial
		// list.
		obstacles.Clear();
		try {
			verificationName = binReader.ReadString();
			
			if (!verificationName.Equals(trackName)) {
				throw new Exception("FileNameHasChanged");
			}
			
			terrainIndex = binReader.ReadInt32();
			
			int trackLineLength = binReader.ReadInt32();
			trackLine = new Vector3[trackLineLength];
			for (int i=0; i<trackLineLength; i++) {
				trackLine[i]=new Vector3(binReader.ReadSingle(),binReader.ReadSingle(),binReader.ReadSingle());
			}
			
			int obstacleSize = binReader.ReadInt32();
			for (int i=0; i<obstacleSize; i++) {
				TrackObstacle tempTrackObs = new TrackObstacle();
				
				tempTrackObs.name = binReader.ReadString();
				tempTrackObs.trackID = binReader.ReadInt32();
				tempTrackObs.position[0] = binReader.ReadSingle();
				tempTrackObs.position[1] = binReader.ReadSingle();
				tempTrackObs.position[2] = binReader.ReadSingle();
				tempTrackObs.rotation[0] = binReader.ReadSingle();
				tempTrackObs.rotation[1] = binReader.ReadSingle();
				tempTrackObs.rotation[2] = binReader.ReadSingle();
				tempTrackObs.isDynamic = binReader.ReadBoolean();
				tempTrackObs.scale = binReader.ReadSingle();				
				obstacles.Add(tempTrackObs);
			}
			bestTime = binReader.ReadSingle();
			imgArraysize = binReader.ReadInt32();
			imageData = binReader.ReadBytes(imgArraysize);
			author = binReader.ReadString();
			status = true;
			
		} catch (EndOfStreamException e) {
			Debug.Log(e.Message);
		} catch (Exception e2) {
			Debug.Log(e2.Message);
		}finally {
			binReader.Close();
		}
		
		return status;
	}
	
	/// <summary>
	/// This also points path at the original-track directory, so a later SaveTrackData or
	/// LoadTrackData call uses that directory.
	/// </summary>
	public bool TrackExists () {
		path = trackDirectory;
		string file=path+"/"+ trackName +".trk";
		return File.Exists(file);
	}
	
	public bool OnlineTrackExists () {
		path = onlineTrackDirectory;
		
		string file=path+"/"+ trackName +".trk";
		
		return File.Exists(file);
	}
	
	
	public TrackObstacle[] GetObstaclesArray () {
		// Returns a new array, but it holds the same obstacle objects as the list.
		return obstacles.ToArray();
	}
	
	
	/// <summary>
	/// Returns the directory chosen in the constructor, not the current path.
	/// </summary>
	public string GetDirectoryPath () {
		return trackDirectory;
	}
	
	public string GetOfflineDirectoryPath () {
		return onlineTrackDirectory;
	}
	
	public string GetCustomDirectoryPath () {
		return customTrackDirectory;
	}
}
