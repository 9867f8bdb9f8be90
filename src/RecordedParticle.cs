/*
 * Records and replays a bike particle emitter and its rear-wheel AudioSource in step with the
 * Recorder singleton. While recording, Update stores one sample per Recorder frame: the emit flag,
 * the velocity x and whether audio is playing. During playback it walks the samples by elapsed
 * time, easing the velocity toward each sample and starting or stopping the sound, while restart,
 * pause and stop reset, freeze or rewind it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordedParticle : MonoBehaviour {
	public ParticleEmitter bikeParticleEmitter;
	public bool willPlaySound;
	
	private bool isRecording;
	private bool isPlayback;
	private bool isInGame;
	private List<ParticleRecordData> framesData;
	private ParticleRecordData tempData;
	private int latestFrame;
	
	private float elapsed = 0f;
	private float interval = 0f;
	private float t = 0f;

	private AudioSource myAudio;
	
	// Use this for initialization
	void Start () {
		framesData = new List<ParticleRecordData>();
		latestFrame = 0;
		isInGame = Application.loadedLevelName.Equals("Game");
		// This expects an object named RearWheel under the same parent, carrying an AudioSource.
		myAudio = transform.parent.Find("RearWheel").gameObject.GetComponent<AudioSource>();
		
		// Outside the scene named Game the component disables itself, so Unity stops calling
		// Update.
		enabled = isInGame;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isInGame)
			return;
		
		if (Recorder.Instance.IsRestart) {
			isRecording = false;
			isPlayback = false;
			framesData.Clear();
			latestFrame = 0;
			
			if (!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
		}else if (Recorder.Instance.IsPause) {
			bikeParticleEmitter.enabled = false;
			
			if (myAudio.isPlaying) {
				myAudio.Pause();
			}
		}else if (Recorder.Instance.IsStopping) {
			isPlayback = false;
			latestFrame = 0;
			
			if (framesData.Count > 0) {
				bikeParticleEmitter.emit = framesData[0].isEmitting;
				bikeParticleEmitter.localVelocity = new Vector3(framesData[0].pVel,15.0f,0.0f);
			}
						
			if (!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
			
			myAudio.Stop();
		}else if (Recorder.Instance.IsPlayback) {
			if (!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}

			if (!isPlayback) {
				isPlayback = true;
				latestFrame = 0;
				
				if (framesData.Count > 0) {
					bikeParticleEmitter.emit = framesData[0].isEmitting;
					bikeParticleEmitter.localVelocity = new Vector3(framesData[0].pVel,15.0f,0.0f);
				}
			}
			
			PlayFrameData(Time.time-Recorder.Instance.StartTime);
		} else if (Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame) {
			RecordTimeFrame(Time.time-Recorder.Instance.StartTime);
		}
	}
	
	public void RecordTimeFrame (float timefr) {
		// The first call only starts a fresh list and stores nothing, so sampling begins on the
		// next call.
		if (!isRecording) {
			isRecording = true;
			framesData.Clear();
		}else if (isRecording) {
			tempData = new ParticleRecordData();
			tempData.timefr = timefr;
			tempData.isEmitting = bikeParticleEmitter.emit;
			tempData.pVel = bikeParticleEmitter.localVelocity.x;
			tempData.isPlayingSound = myAudio.isPlaying;
			
			framesData.Add(tempData);
			latestFrame ++;
		}
	}
	
	public void PlayFrameData (float timefr) {
		// There is no placeholder entry here. Sample latestFrame is the next target, and once its
		// time has passed the target moves one step.
		if (framesData.Count > latestFrame && timefr >= framesData[latestFrame].timefr) {
			latestFrame ++;
		}

		if (framesData.Count > latestFrame) {
			if (latestFrame == 0) {
				elapsed = timefr;
				interval = framesData[latestFrame].timefr;
			}else {
				elapsed = timefr - framesData[latestFrame-1].timefr;
				interval = framesData[latestFrame].timefr - framesData[latestFrame-1].timefr;
			}

			// This is the fraction of the gap between the previous and the target sample, scaled
			// by 0.9. For example, samples at 1.0 and 1.2 with timefr 1.1 give 0.1 / 0.2 * 0.9 =
			// 0.45.
			t = (elapsed / interval)*0.9f;

			bikeParticleEmitter.emit = framesData[latestFrame].isEmitting;

			if (framesData[latestFrame].isPlayingSound && !myAudio.isPlaying && Recorder.Instance.WillPlaySound)
			{
				myAudio.Play();
			}
			else if (!framesData[latestFrame].isPlayingSound && myAudio.isPlaying)
			{
				myAudio.Stop();
			}

			// Lerp starts from the emitter's current x each frame, so the velocity eases toward
			// the target instead of moving in a straight line. The y value stays 15 and z stays 0.
			bikeParticleEmitter.localVelocity = new Vector3(Mathf.Lerp(bikeParticleEmitter.localVelocity.x, framesData[latestFrame].pVel,t),15.0f,0.0f);
		}
	}
}
