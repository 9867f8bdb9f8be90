/*
 * Replays recorded one-shot sounds. RecordSoundData appends timestamped clip indices, and during
 * Recorder playback Update plays the next entry once the elapsed playback time reaches it.
 * InitScript must run first, because it creates the list and takes the clips and AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedSoundData {
	public float timefr;
	public byte soundIndex;
	
	public AnimatedSoundData (float timefr, int soundIndex) {
		this.timefr = timefr;
		// The byte later picks from the two-element clips array, so only 0 and 1 select a clip.
		this.soundIndex = (byte) soundIndex;
	}
}

public class RecordedAnimatedObject : MonoBehaviour {
	private List<AnimatedSoundData> frameData;
	private int latestFrame;
	
	private float audioVol;
	
	private AudioSource mySource;
	
	private AudioClip[] clips;
	
	void Update () {
		if (Recorder.Instance.IsRestart) {
			frameData.Clear();
			frameData.Add(new AnimatedSoundData(0.0f,0));
			latestFrame = 0;
		}else {
			if (Recorder.Instance.IsPause) {
				return;
			}else if (Recorder.Instance.IsStopping) {
				latestFrame = 0;
			}else if (Recorder.Instance.IsPlayback) {
				PlayFrameData(Time.time-Recorder.Instance.StartTime);
			} 
		}
	}
	
	public void InitScript (AudioClip clip1, AudioClip clip2, float audioVol) {
		frameData = new List<AnimatedSoundData>();
		frameData.Add(new AnimatedSoundData(0.0f,0));
		
		mySource = audio;
		this.clips = new AudioClip[2]{clip1,clip2};	
		
		latestFrame = 0;
		this.audioVol = audioVol;
		
	}
	
	public void RecordSoundData (float timefr, int soundIndex) {
		frameData.Add(new AnimatedSoundData(timefr,soundIndex));
	}
	
	private void PlayFrameData (float timefr) {
		if (!Recorder.Instance.WillPlaySound) {
			return;
		}
		
		// This looks one past latestFrame because entry 0 is a placeholder at time 0 that never
		// plays. At most one entry advances per call, so two entries that fall due together sound
		// on consecutive frames.
		if (frameData.Count > latestFrame + 1 && timefr >= frameData[latestFrame + 1].timefr) {
			latestFrame ++;
			mySource.PlayOneShot(clips[frameData[latestFrame].soundIndex],audioVol);
				}
	}
}
