/*
 * Holds one engine sound event: its recording time, whether sound plays, which clip (narrowed to a
 * byte) and that clip's start offset.
 */
using UnityEngine;

// class for keeping engine sound data
public class MotoSoundData {
	
	public float timeFr;
	public bool isOnPlay;
	public byte clipNumber;
	public float startTime;
 
	// Constructor
	public MotoSoundData(float timeFr, bool isOnPlay, int clipNumber, float startTime){
		this.timeFr = timeFr;
		this.isOnPlay = isOnPlay;
		this.clipNumber = (byte) clipNumber;
		this.startTime = startTime;
	}
}
