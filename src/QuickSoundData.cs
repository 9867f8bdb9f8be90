/*
 * Holds one timed sound sample: its recording time, with pitch and volume packed into single
 * bytes.
 */
using UnityEngine;

// class for keeping sound data
public class QuickSoundData {
    
	// time of the sound in the recording
	public float timefr;
	public byte sPitch;
	public byte sVolume;
	
	// constructor
	public QuickSoundData(float timefr, byte sPitch, byte sVolume){
		
		this.timefr = timefr;
		this.sPitch = sPitch;
		this.sVolume = sVolume;
	}
}
