/*
 * Records fireworks through RecordData and respawns them during playback, following the Recorder
 * flags each frame. The list always starts with a placeholder, so PlayFrameData checks the entry
 * after the cursor and fires at most one firework per frame.
 */
using UnityEngine;

public class RecordedFirework : MonoBehaviour {
    
	// data prefabs
	public Transform[] FireworkSimple;
	public Transform[] FireworkComplete;

	// data container
	private System.Collections.Generic.List<FireworkData> frameData;
	private int latestFrame;
	
	private Transform firework;
	
	public void Start() {
		frameData = new System.Collections.Generic.List<FireworkData>();
		frameData.Add(new FireworkData()); // default data
		
		latestFrame = 0;
	}
	
	public void Update() {
		
		if(Recorder.Instance.IsRestart) {
			frameData.Clear();
			frameData.Add(new FireworkData()); // default data
			
			latestFrame = 0;
		}
		else {
			if(Recorder.Instance.IsPause) {
				return;
			}
			else if(Recorder.Instance.IsStopping) {
				latestFrame = 0;
				// Stopping rewinds the cursor, so the next playback fires every firework again.
				return;
			}
			else if(Recorder.Instance.IsPlayback) {
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
			}
		}
	}
	
	// recording firework
	public void RecordData(sbyte fType, Vector3 pos){
		
		frameData.Add(new FireworkData(Time.time - Recorder.Instance.StartTime, fType, pos));
	}
	
	 void PlayFrameData(float timefr){
		
		if(frameData.Count > latestFrame + 1 && timefr >= frameData[latestFrame+1].timefr){
			
			latestFrame++;
			
			// With sound enabled the FireworkComplete prefab is used, otherwise FireworkSimple.
			// fType indexes both arrays, so each needs an entry at that index.
			firework = Recorder.Instance.WillPlaySound ? 
				FireworkComplete[frameData[latestFrame].fType] : FireworkSimple[frameData[latestFrame].fType];
			
			Instantiate(firework, 
				new Vector3(frameData[latestFrame].pos[0], frameData[latestFrame].pos[1], frameData[latestFrame].pos[2]), 
				Quaternion.identity);
		}
	}
}
