using UnityEngine;

public class Recorder : MonoBehaviour {
	public bool isRecording;
	public bool isPlayback;
	public bool isStopping;
	public bool isPause;
	public bool isPlaybackEnded;
	public bool isRestart;
	
	public bool IsRecording {
		get { return isRecording; }
	}
	
	public bool IsPlayback {
		get { return isPlayback; }

	}
	public int CurrentFrame {

		get { return currentFrame; }
	}
	
	public bool IsRestart {
		get { return isRestart; }
	}

	public bool IsStopping {
		get { return isStopping; }
	}

	public bool IsPause {
		get { return isPause; }
	}

	public bool WillPlaySound {
		get { return willPlaySound; }
	}

	public float StartTime {
		get { return startTime; }
	}

	
	private bool willPlaySound;
	private int currentFrame;
	private float startTime;
	private float currLatestTime;
	private float timefr;

	private static Recorder instance;
    private RecordedObject recObj;
	private float myTimeScale = .2f;
	
	public static Recorder Instance {
		get {
			return instance;
		}
	}

	public bool IsPlaybackEnded {
		get { return isPlaybackEnded; }
		set { isPlaybackEnded = value; }
	}
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}

	public void RegisterRecordedObject (Transform trns, float factor, string scriptName, bool deleteParent) {
	}

	public void RegisterRecordedObject (Transform trns, string scriptName, bool deleteParent) {
	}
	
	void Update () {
	}
	
	public void StartRecording () {
	}
	
	
	public void StopRecording () {
	}
	
	public void StopPlayBack () {
	}
	
	public void PausePlayBack () {
	}
	
	public void StartPlayback (bool willPlaySound) {
	}
	
	public void SetRestart () {
	}
}
