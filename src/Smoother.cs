/*
 * Resamples a polyline into more points and smooths the y values with a cardinal Hermite curve.
 * SmoothArray maps the input points onto a 0..1 parameter and pads the key list. It then asks
 * GetHermiteAtTime for each output point, which finds the span, passes the local fraction through
 * Ease and evaluates GetHermiteInternal. Only x and y are used, and z is set to 0.
 */
using UnityEngine;

public class Smoother {
	private struct Point {
		public float point;
		public float time;

		public Point( float point, float time ) {
			this.point = point;
			this.time = time;
		}
	}

	/// <summary>
	/// Needs at least two points. The output length is n + (n - 1) * smoothFactor, so 3 points with
	/// factor 2 give 7. A factor of 0 returns the input array itself.
	/// </summary>
	public static Vector3[] SmoothArray( Vector3[] inArr, int smoothFactor ) {
		if( smoothFactor == 0 ) {
			return inArr;
		}

		Vector3[] arr = new Vector3[inArr.Length + ( inArr.Length - 1) * smoothFactor];


		// One extra key repeats the last y one step past 1.0, so the Hermite evaluation can always
		// read the point after the span's end.
		Point[] tempPoints = new Point[inArr.Length + 1];
		float spanLen = 1.0f;
		// The x step comes from the first two points only: x0 = 0, x1 = 3 and factor 2 give a step
		// of 1.
		float segLen = ( inArr[1].x - inArr[0].x) / ( smoothFactor + 1 );


		float timeStep = spanLen / ( inArr.Length - 1.0f );
		float timeParam = 0.0f;

		int i = 0;
		for( i = 0; i < inArr.Length; ++i ) {
			tempPoints[i] = new Point( inArr[i].y, timeStep * i );
		}
		tempPoints[i] = new Point( inArr[i - 1].y, timeStep * i );

		arr[0] = inArr[0];
		float xPos = inArr[0].x + segLen;
		int j = 1;

		for( i = 1; i < arr.Length; ++i ) {
			timeParam = i * spanLen / ( arr.Length - 1 );
			arr[i] = new Vector3( xPos, GetHermiteAtTime( timeParam, ref tempPoints ), 0);
			xPos += segLen;
		}

		return arr;
	}

	private static float GetHermiteAtTime( float timeParam, ref Point[] points ) {

		if( timeParam >= points[points.Length - 2].time ) {
			return points[points.Length - 2].point;
		}

		int p = 0;
		for( p = 1; p < points.Length - 2; ++p ) {
			if( points[p].time > timeParam ) {
				break;
			}
		}

		int first = p - 1;
		float lt = ( timeParam - points[first].time ) / ( points[first+1].time - points[first].time );
		// With k1 = 0 and k2 = 1, Ease takes its middle branch and k is 1, so lt passes through
		// unchanged.
		lt = Ease(lt,0.0f,1.0f);
		
		return GetHermiteInternal( first, lt, ref points );
	}
	
	private static float Ease(float t, float k1, float k2)
	{
		float outT;
		float k;
		k = 2 * k1 / Mathf.PI + k2 - k1 + (1.0f - k2) * 2.0f / Mathf.PI;
		
		if(t < k1) 
			outT = 2 * k1 / Mathf.PI * (Mathf.Sin(t / k1 * Mathf.PI / 2 - Mathf.PI / 2) + 1);
		else if(t < k2) 
			outT = 2 * k1 / Mathf.PI + t - k1;
		else
			outT = 2 * k1 / Mathf.PI + k2 - k1 + (1.0f - k2) * 2 / Mathf.PI * Mathf.Sin((t - k2) / (1 - k2) * Mathf.PI / 2);
		return outT/k;
	}
	private static float GetHermiteInternal( int idxFirstPoint, float t, ref Point[] points ) {
		float tSquared = t * t;
		float tCubed = t * tSquared;

		float prevPoint = points[( idxFirstPoint <= 0 ) ? 0 : idxFirstPoint - 1].point;
		float startPoint = points[idxFirstPoint].point;
		float endPoint = points[idxFirstPoint + 1].point;
		float nextPoint = points[idxFirstPoint + 2].point;
		float tension = 0.5f;

		// Tangents use tension 0.5 across neighbouring keys, and the previous index is clamped to
		// 0 on the first span.
		float tangent1 = tension * ( endPoint - prevPoint );
		float tangent2 = tension * ( nextPoint - startPoint );

		// These are the Hermite basis weights: t = 0 yields startPoint and t = 1 yields
		// endPoint.
		float basis1 = ( 2.0f * tCubed - 3.0f * tSquared + 1.0f );
		float basis2 = ( -2.0f * tCubed + 3.0f * tSquared );
		float basis3 = ( tCubed - 2.0f * tSquared + t );
		float basis4 = ( tCubed - tSquared );

		return ( basis1 * startPoint +
			basis2 * endPoint +
			basis3 * tangent1 +
			basis4 * tangent2 );
	}
}
