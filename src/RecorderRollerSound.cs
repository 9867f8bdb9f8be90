/*
 * Records and replays a sound's play state and pitch, polling the Recorder the same way the other
 * recorded components do. Samples follow a placeholder entry at time 0 that is not playing and has
 * pitch 100, meaning 1.0. InitScript must run before Update, because it creates the list and takes
 * the AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollerSoundData
	{
		public float timefr;
		public bool isInPlay;
		/// <summary>
		/// Stores the pitch times 100, truncated; for example, 0.756 is stored as 75 and replayed
		/// as 0.75.
		/// </summary>
		public byte sPitch;
		
		public RollerSoundData (float timefr, bool isInPlay, byte sPitch) {
			this.timefr = timefr;
			this.isInPlay = isInPlay;
			this.sPitch = sPitch;
		}
	}
public class RecorderRollerSound : MonoBehaviour {
	private bool isRecording;
	private List<RollerSoundData> framesData;
	
	private AudioSource mySource;
	private float mVolume;
	private int latestFrame;
	
	private bool isPlayback;
	
	private float elapsed = 0f;
	private float interval = 0f;
	private float t = 0f;
	
	
	public void InitScript (float theVolume) {
		framesData = new List<RollerSoundData>();
		framesData.Add(new RollerSoundData(0.0f,false,100));
		mVolume = theVolume;
		mySource = audio;
		isPlayback = false;
	}
	
	void Update () {
		if (Recorder.Instance.IsPause) {
			mySource.Pause();
			
			return;
		}
		
		if (Recorder.Instance.IsStopping) {
			latestFrame = 0;
			
			mySource.Stop();
			mySource.pitch = 1.0f;
			isPlayback = false;
			
			return;
		}

	
		if (Recorder.Instance.IsRestart) {
			isRecording = false;
			framesData.Clear();
			framesData.Add(new RollerSoundData(0.0f,false,100));
			// Starting at 1 means recording only begins once the Recorder's CurrentFrame, which
			// restarts from 0, goes past 1.
			latestFrame = 1;
			
			
			isPlayback = false;
		}else if (Recorder.Instance.IsPlayback) {
			if (!isPlayback) {
				isPlayback = true;
				latestFrame = 0;
			}
			
			PlayFrameData(Time.time-Recorder.Instance.StartTime);
		} else if (Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame) {
			RecordTimeFrame(Time.time-Recorder.Instance.StartTime);
		}
		
		
	}
	
	public void RecordTimeFrame (float timefr) {
		// The first call resets the list to the placeholder and stores nothing; each later call
		// appends one sample and advances latestFrame.
		if (!isRecording) {
			isRecording = true;
			framesData.Clear();
			framesData.Add(new RollerSoundData(0.0f,false,100));
		}else if (isRecording) {
			framesData.Add(new RollerSoundData(timefr,mySource.isPlaying,FloatToByte(mySource.pitch)));
			
			latestFrame ++;
		}
	}
	
	
	public void PlayFrameData (float timefr) {
		if (!Recorder.Instance.WillPlaySound)
			return;
		
		// This looks one past latestFrame because entry 0 is the placeholder, and at most one
		// entry advances per call.
		if (framesData.Count > (latestFrame + 1) && timefr >= framesData[latestFrame + 1].timefr) {
			latestFrame ++;
		}
		
		if (framesData.Count > latestFrame ) {
			if (!framesData[latestFrame].isInPlay) {
				mySource.Stop();
				return;
			}
			
			if (framesData[latestFrame].isInPlay && !mySource.isPlaying) {
				mySource.Play();
			}
			
			if (latestFrame == 0) {
				elapsed = timefr;
				interval = framesData[latestFrame].timefr;
			}else {
				elapsed = timefr - framesData[latestFrame-1].timefr;
				interval = framesData[latestFrame].timefr - framesData[latestFrame-1].timefr;
			}

			
			// When timefr has already passed the current sample's time, t is at least 1. Lerp
			// clamps t to the 0..1 range, so the pitch is then set to the sample's value.
			t = elapsed / interval;
			
			mySource.volume = mVolume;
			
			
			mySource.pitch = Mathf.Lerp(mySource.pitch,ByteToFloat(framesData[latestFrame].sPitch),t);
		}
	}
	
	private byte FloatToByte (float thePitch) {
		return (byte) (thePitch * 100f);
	}
	
	private float ByteToFloat (byte thePitch) {
		return thePitch * 0.01f;
	}
	
}
