/*
 * Records engine sound events as timed entries and replays them against the clock measured from
 * Recorder.Instance.StartTime. InitScript must run first, because it creates the list, stores the
 * three clips and fetches the AudioSource. AddFrameData appends events while recording. Update
 * reads the Recorder flags each frame in a fixed priority: ended, restart, pause, stopping, then
 * playback.
 */
using UnityEngine;

public class RecordMotoSound : MonoBehaviour {
	
	private System.Collections.Generic.List<MotoSoundData> framesData;
	
	private AudioClip[] clips;
	private int currentClip;
	
	private AudioSource mySource;
	
	private float sVolume;
	
	private int latestFrame;
	
	private bool isPlayback;
	private bool isPlayPaused;
		
	private bool isInGame;
	
	public void InitScript(AudioClip clip1, AudioClip clip2, AudioClip clip3, float theVolume) {
		
		// initialize our data container
		framesData = new System.Collections.Generic.List<MotoSoundData>();
		
		// add default data
		framesData.Add(new MotoSoundData(0.0f, false, 0, 0.0f));
		
		// keep our clips
		clips = new AudioClip[]{clip1, clip2, clip3};
		
		// set our volume
		sVolume = theVolume;
		
		mySource = GetComponent<AudioSource>();
	}
	
	public void AddFrameData(bool onPlay, int cNumber, float startTime) {
		framesData.Add(new MotoSoundData(Time.time - Recorder.Instance.StartTime, onPlay, cNumber, startTime));
	}
	
	// called by our script manager
	public void Update () {
		
		if(Recorder.Instance.IsPlaybackEnded) {
			mySource.Stop();
			return;
		}
		
		if(Recorder.Instance.IsRestart) {
			
			framesData.Clear();
			// Index 0 is a silent placeholder. Playback compares the clock with the entry after
			// the cursor, so real events start at index 1.
			framesData.Add(new MotoSoundData(0.0f, false, 0, 0));
			
			mySource.Stop();
			
			latestFrame = 0;
			
			isPlayback = false;
			isPlayPaused = false;
			
			mySource.dopplerLevel = 0.55f;
		}
		else {
			
			if(Recorder.Instance.IsPause) {
				if(mySource.isPlaying) {
					mySource.Pause();
					isPlayPaused = true;
				}
				return;
			}
			else if(Recorder.Instance.IsStopping) {
				
				latestFrame = 0;
				isPlayback = false;
				isPlayPaused = false;
				
				mySource.Stop();
				mySource.clip = null;
				
				return;
			}
			else if(Recorder.Instance.IsPlayback) {
				
				// On the first playback frame the cursor is rewound, live sound is silenced and
				// doppler is dropped to 0.
				if(!isPlayback) {
					
					latestFrame = 0;
					mySource.Stop();
					
					isPlayback = true;
					
					mySource.dopplerLevel = 0.0f;
				}
				
				// Resuming after a pause only restarts the source; the event check waits until the
				// next frame.
				if(isPlayPaused) {
					mySource.Play();
					
					isPlayPaused = false;
					return;
				}
				
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
			}
		}
	}
	
	public void PlayFrameData(float timefr) {
		
		if(!Recorder.Instance.WillPlaySound) {
			return;
		}
		
		// At most one event is consumed per call, so events closer together than a frame are
		// applied on successive frames.
		if(framesData.Count > latestFrame + 1 && timefr >= framesData[latestFrame+1].timeFr) {
			
			latestFrame++;
			
			if(mySource.isPlaying && !framesData[latestFrame].isOnPlay) {
				mySource.Stop();
				return;
			}
			else if(!mySource.isPlaying && framesData[latestFrame].isOnPlay) {
				currentClip = framesData[latestFrame].clipNumber;
				mySource.clip = clips[currentClip];
				mySource.volume = sVolume;
				
				mySource.Play();
				// Seeking after Play makes the clip start at its recorded offset.
				mySource.time = framesData[latestFrame].startTime;
			}
			else if(currentClip != framesData[latestFrame].clipNumber){
				currentClip = framesData[latestFrame].clipNumber;
				mySource.clip = clips[currentClip];
				mySource.volume = sVolume;
				
				mySource.Play();
				mySource.time = framesData[latestFrame].startTime;
			}
		}
	}
}
