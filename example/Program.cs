/*
 * The start: plays the engine's part for a short run. It records a bike driven by a script for a
 * few seconds, replays it with a pause, then saves a track with two obstacles and lists it.
 */
using System;
using UnityEngine;

// the example's own driving script
public class Drive : MonoBehaviour {
	/// <summary>
	/// x grows by 2 a second and y swings with sin t, so after 3 s the bike is near (6.00, 0.14).
	/// </summary>
	void Update () {
		transform.position = new Vector3(Time.time * 2.0f, Mathf.Sin(Time.time), 0.0f);
	}
}

public static class Program {
	/// <summary>
	/// Clock step per frame: 60 frames are 3 s, 20 are 1 s and 10 are 0.5 s.
	/// </summary>
	private const float frameTime = 0.05f;

	public static void Main () {
		// Made before the bike, so in each frame the recorder's Update runs ahead of Drive's.
		Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
		GameObject moto = new GameObject("Moto(Clone)");
		moto.AddComponent<Drive>();
		recorder.RegisterRecordedObject(moto.transform, "Drive", false);

		recorder.StartRecording();
		// Recording runs from clock 0 to 3.0 s.
		RunFrames(60);
		recorder.StopRecording();
		Console.WriteLine("recorded 3 s, the bike ended at " + Describe(moto.transform.position));

		recorder.StartPlayback(false);
		// Three half-second steps take the replay to about 1.5 s.
		for (int i = 0; i < 3; i++) {
			ReplayFrames(recorder, moto);
		}
		// During the pause the clock runs on for 1 s while the bike is expected to keep its place.
		recorder.PausePlayBack();
		RunFrames(20);
		Console.WriteLine("paused for 1 s: " + Describe(moto.transform.position));
		// Resumes where the pause left off; the loop prints every 0.5 s until the replay reports
		// its end.
		recorder.StartPlayback(false);
		while (!recorder.IsPlaybackEnded) {
			ReplayFrames(recorder, moto);
		}
		Console.WriteLine("replay ended");

		Track track = new Track("Example_Track", Track.CUSTOM_TYPE);
		track.trackLine = Smoother.SmoothArray(new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f), new Vector3(10.0f, 2.0f, 0.0f), new Vector3(20.0f, 0.0f, 0.0f) }, 2);
		GameObject rock = new GameObject("Rock-1");
		rock.transform.position = new Vector3(5.0f, 1.0f, 0.0f);
		GameObject ramp = new GameObject("Ramp-2");
		ramp.transform.position = new Vector3(12.0f, 1.5f, 0.0f);
		// Rock gets false and Ramp true; these flags become each obstacle's isDynamic.
		track.SetObstacles(new GameObject[] { rock, ramp }, new bool[] { false, true });
		track.imageData = new byte[0];
		track.author = "example";
		track.SaveTrack();
		Console.WriteLine("saved " + track.trackName + " with " + track.GetTotalObstacles() + " obstacles in " + track.GetDirectoryPath());

		TrackRepository repository = new GameObject("TrackRepository").AddComponent<TrackRepository>();
		// The list includes the track just saved, since the repository reads the same data folder.
		foreach (string name in repository.GetTrackList())
			Console.WriteLine("track: " + name);
	}

	private static void RunFrames (int count) {
		for (int i = 0; i < count; i++) {
			// The clock moves before each frame, so scripts see the new time in Update.
			Time.time += frameTime;
			Engine.RunFrame();
		}
	}

	private static void ReplayFrames (Recorder recorder, GameObject moto) {
		RunFrames(10);
		// Replay time is the clock minus StartTime, which a resume after a pause moves forward.
		Console.WriteLine("replay at " + (Time.time - recorder.StartTime).ToString("0.00") + " s: " + Describe(moto.transform.position));
	}

	private static string Describe (Vector3 position) {
		return "(" + position.x.ToString("0.00") + ", " + position.y.ToString("0.00") + ")";
	}
}
