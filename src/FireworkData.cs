/*
 * Holds one recorded firework: its firing time, prefab index and position as three floats. The
 * parameterless constructor builds the zero-time placeholder with isFired false.
 */
using UnityEngine;

// class for keeping firework data
public class FireworkData {
    
	// fired timefr in frame
	public float timefr;
	// firework index
	public sbyte fType;
	// firework position
	public float[] pos;
	
	public bool isFired;
	
	// constructor
	public FireworkData(){
		
		timefr = 0.0f;
		pos = new float[3];
		fType = 0;
		
		isFired = false;
	}
	
	public FireworkData(float timefr, sbyte fType, Vector3 obj){
		
		this.timefr = timefr;
		this.fType = fType;
		this.pos = new float[3]{ obj.x, obj.y, obj.z };
		
		isFired = true;
	}
}
