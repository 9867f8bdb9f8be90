/*
 * Plain data for one track obstacle: name, trackID, dynamic flag, three-element position and
 * Euler-angle arrays, and one scale value. Both constructors default isDynamic to true and scale
 * to 50 until Track fills in the real values.
 */
using UnityEngine;

public class TrackObstacle {
	
	public string name;
	public int trackID;
	public bool isDynamic;
	public float[] position;
	public float[] rotation;
	public float scale;
	
	public TrackObstacle(){
		this.name = string.Empty;
		this.trackID = 0;
		this.position = new float[3];
		this.rotation = new float[3];
		this.isDynamic = true;
		this.scale = 50f;
	}
	
	public TrackObstacle( string name, int trackID){
		this.name = name;
		this.trackID = trackID;
		this.position = new float[3];
		this.rotation = new float[3];
		this.isDynamic = true;
		this.scale = 50f;
	}
	
}
