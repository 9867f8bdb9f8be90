/*
 * Samples a transform's position and rotation once per recorder frame and replays them by easing
 * the object toward each stored sample in turn. StartList must run before Update, because it binds
 * the script that normally drives the object. Playback disables that script and makes the
 * rigidbody kinematic, and restart undoes both. latestFrame counts samples while recording and
 * then serves as the playback cursor.
 */
using UnityEngine;

// class for keeping frame data
public class RecordData {
	
	// default constructor
	public RecordData() {}
	public float timefr;
	public float[] dataPos;
	public float[] dataRot;
}

public class RecordedObject : MonoBehaviour {
    
	private bool isRecording;
	
	// record data container
	private System.Collections.Generic.List<RecordData> framesData;
	private RecordData tempData;
	
	// current Object
	private Transform obj;
	private int latestFrame;
	
	// aux vars to include t
	private Vector3 destPos;
	private Quaternion destRot;
	private float elapsed;
	private float interval;
	private float t;
	
	// controlling script and its object
	private MonoBehaviour theScript;
	private GameObject theObj;
	
	private bool deleteParent;
	
	// factor for faster/slower playback
	private float factor;
	
	// begin our recording
	public void StartList(float factor, string scriptName, bool deleteParent) {
		
		framesData = new System.Collections.Generic.List<RecordData>();

		obj = transform;
		this.factor = factor;
		
		// An object named Obstacle is controlled through its parent's script rather than its own.
		theObj = gameObject.name.Equals("Obstacle") ? obj.parent.gameObject : gameObject;
		theScript = theObj.GetComponent(scriptName) as MonoBehaviour;
		
		latestFrame = 0;
		
		this.deleteParent = deleteParent;
	}

	// called by ScriptManager
	public void Update () {		
		
		if(Recorder.Instance.IsRestart) {
			
			isRecording = false;
			
			framesData.Clear();
			latestFrame = 0;
			
			// A disabled script means playback took over, so physics and the script are restored,
			// and deleteParent objects are then destroyed.
			if(!theScript.enabled) {
				
				if(obj.rigidbody) {
					obj.rigidbody.isKinematic = false;
					obj.rigidbody.useGravity = true;
				}
				
				theScript.enabled = true;
				
				if(deleteParent)
					Destroy(gameObject);
			}
		}
		else {
			if(Recorder.Instance.IsPause) {
				return;
			}
			else if(Recorder.Instance.IsStopping) {
				
				latestFrame = 0;
				// Stopping snaps the object back to the first sample, if there is one.
				if(obj && framesData.Count > 0) {
					obj.position = new Vector3(framesData[0].dataPos[0],
						framesData[0].dataPos[1], 
						framesData[0].dataPos[2]);
					obj.rotation = new Quaternion(framesData[0].dataRot[0],
						framesData[0].dataRot[1], framesData[0].dataRot[2], 
						framesData[0].dataRot[3]);
				}
				
				return;
			}
			else if(Recorder.Instance.IsPlayback) {
				
				// A still-enabled script marks the first playback frame: physics is frozen, the
				// object snaps to the first sample, if any, and control passes to this component.
				if(theScript.enabled) {
						
					if(obj.rigidbody) {
						obj.rigidbody.isKinematic = true;
						obj.rigidbody.useGravity = false;
					}
						
					if(framesData.Count > 0) {
						obj.position = new Vector3(framesData[0].dataPos[0], framesData[0].dataPos[1], framesData[0].dataPos[2]);
						obj.rotation = new Quaternion(framesData[0].dataRot[0],
									    framesData[0].dataRot[1], framesData[0].dataRot[2], framesData[0].dataRot[3]);
					}
					latestFrame = 0;
					theScript.enabled = false;
					
					if(deleteParent) {
						obj.parent = null;
					}
				}

				PlayFrameData(Time.time - Recorder.Instance.StartTime);
			}
			// while recording Object
			else if(Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame) {
				RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
			}
		}
	}
	
	// recording rb
	public void RecordTimeFrame(float timefr){
		
		// The first call only clears the list and sets the flag; samples start with the next call.
		if(!isRecording) {
			isRecording = true;
			framesData.Clear();
		}
		else if(isRecording && obj != null) {
			
			tempData = new RecordData();
			tempData.timefr = timefr;
			tempData.dataPos = new float[]{obj.position.x, obj.position.y, obj.position.z};
			tempData.dataRot = new float[]{obj.rotation.x, 
				obj.rotation.y, obj.rotation.z, obj.rotation.w};
			
			framesData.Add(tempData);
			
			latestFrame++;
		}
	}
	
	// model playback
	public void PlayFrameData(float timefr){
		
		// The cursor advances at most one sample per call, once the clock reaches that sample's
		// time.
		if(framesData.Count > latestFrame && timefr >= framesData[latestFrame].timefr){
			
			latestFrame++;
		}
		
		if(framesData.Count > latestFrame && obj != null) {
			
			if(latestFrame == 0) {
				elapsed = timefr;
				interval = framesData[latestFrame].timefr;
			}
			else{
				elapsed = timefr - framesData[latestFrame-1].timefr;
				interval = framesData[latestFrame].timefr - framesData[latestFrame-1].timefr;
			}
			
			// t is the elapsed fraction of the current interval times factor. Samples at 1.0 and
			// 1.5 with the clock at 1.2 and factor 1 give 0.2 / 0.5 = 0.4. Lerp and Slerp clamp t
			// to 0..1 and move from the current pose, not from the previous sample.
			t = (elapsed/interval) * factor;
				
			destPos = new Vector3(framesData[latestFrame].dataPos[0], 
				framesData[latestFrame].dataPos[1], 
				framesData[latestFrame].dataPos[2]);
			destRot = new Quaternion(framesData[latestFrame].dataRot[0],
				framesData[latestFrame].dataRot[1], framesData[latestFrame].dataRot[2], 
				framesData[latestFrame].dataRot[3]);

			obj.position = Vector3.Lerp(obj.position, destPos, t);
			obj.rotation = Quaternion.Slerp(obj.rotation, destRot, t);
		}
		else if(framesData.Count <= latestFrame && transform.name.Equals("Moto(Clone)")) {
			Recorder.Instance.IsPlaybackEnded = true;
		}
	}
}
