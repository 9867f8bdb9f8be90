/*
 * Hybrid multifractal over 2D gradient noise. Octave i is weighted by lacunarity^(-i*H) and reads
 * the noise at coordinates scaled by lacunarity^i; each octave counts as much as the ones before
 * it allow, and the fractional part of octaves adds a last partial octave. The output moves
 * smoothly as x or y moves.
 */
using System;
using UnityEngine;

public class FractalNoise {
	private float[] exponentArray;
	private float lacunarity;
	private float octaves;
	private int[] perm = new int[512];

	public FractalNoise(float inH, float inLacunarity, float inOctaves) {
		lacunarity = inLacunarity;
		octaves = inOctaves;
		
		exponentArray = new float[(int) octaves + 1];
		for (int i = 0; i < exponentArray.Length; i++) {
			exponentArray[i] = (float) Math.Pow(lacunarity, -i * inH);
		}
		
		// a fixed shuffle, so the same input always gives the same output
		System.Random random = new System.Random(0);
		for (int i = 0; i < 256; i++) {
			perm[i] = i;
		}
		for (int i = 255; i > 0; i--) {
			int j = random.Next(i + 1);
			int swap = perm[i];
			perm[i] = perm[j];
			perm[j] = swap;
		}
		for (int i = 0; i < 256; i++) {
			perm[i + 256] = perm[i];
		}
	}

	public float HybridMultifractal(float x, float y, float offset) {
		float result = (Noise(x, y) + offset) * exponentArray[0];
		float weight = result;
		float signal;
		int i;
		
		x *= lacunarity;
		y *= lacunarity;
		for (i = 1; weight > 0.001f && i < (int) octaves; i++) {
			if (weight > 1.0f)
				weight = 1.0f;
			
			signal = (Noise(x, y) + offset) * exponentArray[i];
			result += weight * signal;
			weight *= signal;
			
			x *= lacunarity;
			y *= lacunarity;
		}
		
		float remainder = octaves - (int) octaves;
		if (remainder > 0.0f)
			result += remainder * Noise(x, y) * exponentArray[i];
		
		return result;
	}

	// gradient noise in about -1..1, zero on the integer lattice
	private float Noise(float x, float y) {
		int xi = (int) Math.Floor(x);
		int yi = (int) Math.Floor(y);
		float xf = x - xi;
		float yf = y - yi;
		xi &= 255;
		yi &= 255;
		
		float u = Fade(xf);
		float v = Fade(yf);
		float bottom = Mathf.Lerp(Gradient(perm[perm[xi] + yi], xf, yf), Gradient(perm[perm[xi + 1] + yi], xf - 1, yf), u);
		float top = Mathf.Lerp(Gradient(perm[perm[xi] + yi + 1], xf, yf - 1), Gradient(perm[perm[xi + 1] + yi + 1], xf - 1, yf - 1), u);
		return Mathf.Lerp(bottom, top, v);
	}

	private static float Fade(float t) {
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	private static float Gradient(int hash, float x, float y) {
		switch (hash & 7) {
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}
