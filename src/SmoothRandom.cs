/*
 * Produces slowly drifting noise driven by game time, using one lazily created FractalNoise shared
 * by every call. GetVector3 samples three fixed offsets at one time value; Get(speed) scales time
 * down a further hundredfold.
 */
using UnityEngine;

public class SmoothRandom {
	static FractalNoise s_Noise;

	public static Vector3 GetVector3( float speed ) {
		float timeVal = Time.time * 0.01f * speed;
		return new Vector3(
			Get().HybridMultifractal( timeVal, 15.73f, 0.58f ),
			Get().HybridMultifractal( timeVal, 63.94f, 0.58f ),
			Get().HybridMultifractal( timeVal, 0.2f, 0.58f ) );
	}

	public static float Get( float speed ) {
		float timeVal = Time.time * 0.01f * speed;
		return Get().HybridMultifractal( (timeVal*0.01f), 15.7f, 0.65f);
	}

	static FractalNoise Get() {
		if( s_Noise == null ) {
			s_Noise = new FractalNoise( 1.27f, 2.04f, 8.36f );
		}
		return s_Noise;
	}
}
