/*
 * Checks two helpers against fixed numbers: Smoother.SmoothArray on a three-point line with factor
 * 2, and SmoothRandom as the clock moves. The smoothed line must have seven points one x unit
 * apart, pass through both ends and the peak, rise toward it, mirror about it and have z 0; factor
 * 0 gives back the same array.
 */
using System;
using UnityEngine;
using Xunit;

public class HelperTests : Scene {
	[Fact]
	public void SmoothsATrackLineThroughItsPoints () {
		Vector3[] line = { new Vector3(0.0f, 0.0f, 1.0f), new Vector3(3.0f, 3.0f, 1.0f), new Vector3(6.0f, 0.0f, 1.0f) };
		Vector3[] smooth = Smoother.SmoothArray(line, 2);

		Assert.Equal(7, smooth.Length);
		for (int i = 0; i < 7; i++)
			Assert.Equal(i, smooth[i].x, 3);
		Assert.Equal(0.0f, smooth[0].y);
		Assert.Equal(3.0f, smooth[3].y, 3);
		Assert.Equal(0.0f, smooth[6].y, 3);
		Assert.Equal(0.0f, smooth[3].z);
		Assert.InRange(smooth[2].y, smooth[1].y, 3.0f);
		Assert.Equal(smooth[2].y, smooth[4].y, 3);
		Assert.Same(line, Smoother.SmoothArray(line, 0));
	}

	[Fact]
	public void SmoothRandomDriftsSlowlyWithTime () {
		// A step of 0.01 s may move the values only slightly, while 500 s or more later each one
		// must differ.
		Time.time = 100.0f;
		Vector3 before = SmoothRandom.GetVector3(1.0f);
		float single = SmoothRandom.Get(1.0f);
		Time.time = 100.01f;
		Vector3 next = SmoothRandom.GetVector3(1.0f);
		Assert.InRange(Math.Abs(next.x - before.x) + Math.Abs(next.y - before.y) + Math.Abs(next.z - before.z), 0.0f, 0.01f);
		Assert.InRange(Math.Abs(SmoothRandom.Get(1.0f) - single), 0.0f, 0.001f);

		Time.time = 600.0f;
		Vector3 later = SmoothRandom.GetVector3(1.0f);
		Assert.NotEqual(before.x, later.x);
		Assert.NotEqual(before.y, later.y);
		Assert.NotEqual(before.z, later.z);
		Time.time = 60000.0f;
		Assert.NotEqual(single, SmoothRandom.Get(1.0f));
	}
}
