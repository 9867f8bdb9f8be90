/*
 * Central clock and state for recording and replay, reached through the static Instance set in
 * Awake. The start and stop methods flip the state flags that recorded components poll each frame,
 * and both modes measure time as Time.time minus StartTime. While recording, Update counts frames
 * that the components use to pace their sampling.
 */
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
	/// <summary>
	/// Seconds per recorder frame. For example, starting at 0, CurrentFrame becomes 1 once timefr
	/// reaches 0.2, and becomes 2 no sooner than 0.2 s after that.
	/// </summary>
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
		// Attaches a new RecordedObject to the transform's GameObject and passes it the factor,
		// script name and parent flag; the overload below uses factor 1.0.
		trns.gameObject.AddComponent<RecordedObject>().StartList(factor, scriptName, deleteParent);
	}

	public void RegisterRecordedObject (Transform trns, string scriptName, bool deleteParent) {
		RegisterRecordedObject(trns, 1.0f, scriptName, deleteParent);
	}
	
	void Update () {
		if(isRecording) {
			timefr = Time.time - startTime;
			
			// a recorder frame passes each time the clock has moved myTimeScale seconds
			if(timefr - currLatestTime >= myTimeScale) {
				currentFrame++;
				currLatestTime = timefr;
			}
		}
		else if(isPlayback && !isPause) {
			timefr = Time.time - startTime;
		}
	}
	
	public void StartRecording () {
		ClearFlags();
		isRecording = true;
		
		startTime = Time.time;
		currentFrame = 0;
		timefr = 0.0f;
		currLatestTime = 0.0f;
	}
	
	
	public void StopRecording () {
		isRecording = false;
	}
	
	public void StopPlayBack () {
		isPlayback = false;
		isPause = false;
		isPlaybackEnded = false;
		isStopping = true;
	}
	
	public void PausePlayBack () {
		if(isPlayback)
			isPause = true;
	}
	
	public void StartPlayback (bool willPlaySound) {
		this.willPlaySound = willPlaySound;
		
		// resuming goes on from the paused moment
		if(isPause)
			startTime = Time.time - timefr;
		else
			startTime = Time.time;
		
		// ClearFlags runs only after isPause has been read above. For example, paused at timefr
		// 3.0 and resumed at Time.time 10, StartTime becomes 7, so elapsed time continues from
		// 3.0.
		ClearFlags();
		isPlayback = true;
	}
	
	public void SetRestart () {
		ClearFlags();
		isRestart = true;
		
		// Only the frame count resets here; StartTime keeps its value until the next
		// StartRecording or StartPlayback.
		currentFrame = 0;
	}
	
	private void ClearFlags () {
		isRecording = false;
		isPlayback = false;
		isStopping = false;
		isPause = false;
		isPlaybackEnded = false;
		isRestart = false;
	}
}
