/*
 * Saves and loads tracks through real files under a fresh temporary data folder per test and
 * checks that each field of a sample track comes back. It covers the custom, offline and online
 * folders, tracks loaded from downloaded bytes, obstacles taken from scene objects, and the
 * repository's track lists, including the background processing of a downloaded list, which the
 * tests poll until it reports completion.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class TrackTests : Scene {
	public TrackTests () {
		Application.platform = RuntimePlatform.Android;
		// xUnit makes a new instance for each test, so every test gets its own empty folder and
		// saved files never carry over.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tracks-" + Guid.NewGuid());
	}

	/// <summary>
	/// Each field gets a distinct non-default value, so AssertLoaded can tell if one is lost or
	/// swapped.
	/// </summary>
	private static Track NewTrack (string name) {
		Track track = new Track(name, Track.CUSTOM_TYPE);
		track.terrainIndex = 3;
		track.trackLine = new Vector3[] { new Vector3(0.0f, 1.0f, 0.0f), new Vector3(4.0f, 2.5f, 0.0f) };
		TrackObstacle rock = new TrackObstacle("Rock-2", 3);
		rock.position[0] = 2.0f;
		rock.rotation[1] = 90.0f;
		rock.isDynamic = false;
		rock.scale = 40.0f;
		track.obstacles.Add(rock);
		track.bestTime = 12.5f;
		track.imageData = new byte[] { 1, 2, 3 };
		track.author = "me";
		return track;
	}

	private static void AssertLoaded (Track track) {
		Assert.Equal(3, track.terrainIndex);
		Assert.Equal(new Vector3(4.0f, 2.5f, 0.0f), track.trackLine[1]);
		TrackObstacle rock = Assert.Single(track.GetObstaclesArray());
		Assert.Equal("Rock-2", rock.name);
		Assert.Equal(new[] { 2.0f, 0.0f, 0.0f }, rock.position);
		Assert.Equal(90.0f, rock.rotation[1]);
		Assert.False(rock.isDynamic);
		Assert.Equal(40.0f, rock.scale);
		Assert.Equal(12.5f, track.bestTime);
		Assert.Equal(new byte[] { 1, 2, 3 }, track.imageData);
		Assert.Equal("me", track.author);
	}

	[Fact]
	public void SavesAndLoadsTracksInEachFolder () {
		Track saved = NewTrack("Hill_Climb");
		saved.SaveTrack();
		saved.SaveCustomTrack();
		Assert.False(saved.OnlineTrackExists());
		// Before SaveOnlineTrack neither check finds the track; the bytes read from the offline
		// folder in the next test show that SaveOnlineTrack writes there.
		Assert.False(new Track("Hill_Climb", Track.ONLINE_TYPE).LoadOfflineTrack());
		saved.SaveOnlineTrack();

		Track loaded = new Track("Hill_Climb", Track.CUSTOM_TYPE);
		Assert.True(loaded.TrackExists());
		Assert.True(loaded.OnlineTrackExists());
		Assert.True(loaded.LoadTrack());
		AssertLoaded(loaded);
		Assert.True(loaded.LoadCustomTrack());
		AssertLoaded(loaded);
		Assert.True(loaded.LoadOfflineTrack());
		AssertLoaded(loaded);
		Assert.False(new Track("Other", Track.CUSTOM_TYPE).LoadCustomTrack());
	}

	[Fact]
	public void ARenamedTrackFileDoesNotLoad () {
		Track saved = NewTrack("Hill_Climb");
		saved.SaveTrack();
		File.Move(saved.GetDirectoryPath() + "/Hill_Climb.trk", saved.GetDirectoryPath() + "/Renamed.trk");

		Track renamed = new Track("Renamed", Track.CUSTOM_TYPE);
		Assert.True(renamed.TrackExists());
		// The file is found under its new name, but loading must fail: data saved under another
		// name does not load, as with Other in the next test.
		Assert.False(renamed.LoadTrack());
	}

	[Fact]
	public void LoadsADownloadedTrackFromItsBytesButNotFromTruncatedOnes () {
		Track saved = NewTrack("Hill_Climb");
		saved.SaveOnlineTrack();
		byte[] bytes = File.ReadAllBytes(saved.GetOfflineDirectoryPath() + "/Hill_Climb.trk");

		Track downloaded = new Track("Hill_Climb", bytes);
		Assert.True(downloaded.LoadOnlineTrack());
		AssertLoaded(downloaded);
		// The saved online file's bytes load as a downloaded track, which sets trackType to
		// ONLINE_TYPE.
		Assert.Equal(Track.ONLINE_TYPE, downloaded.trackType);
		// Cutting the last 3 bytes must make the load fail.
		Array.Resize(ref bytes, bytes.Length - 3);
		Assert.False(new Track("Hill_Climb", bytes).LoadOnlineTrack());
		Assert.False(new Track("Other", File.ReadAllBytes(saved.GetOfflineDirectoryPath() + "/Hill_Climb.trk")).LoadOnlineTrack());
	}

	[Fact]
	public void ObstaclesComeFromSceneObjectsWithTheirWeightAndColliders () {
		GameObject rock = new GameObject("Rock-2");
		rock.transform.position = new Vector3(1.0f, 2.0f, 3.0f);
		rock.transform.rotation = new Quaternion(0.0f, 0.7071068f, 0.0f, 0.7071068f);
		rock.transform.localScale = new Vector3(40.0f, 40.0f, 40.0f);
		GameObject plank = new GameObject("Plank-4");
		GameObject outside = new GameObject("Log-5_Out");
		Track track = new Track();
		// Log-5_Out must be left out of the obstacles; the flags become each kept obstacle's
		// isDynamic.
		track.SetObstacles(new[] { rock, plank, outside }, new[] { false, true, true });

		TrackObstacle[] obstacles = track.GetObstaclesArray();
		Assert.Equal(new[] { "Rock-2", "Plank-4" }, Array.ConvertAll(obstacles, o => o.name));
		Assert.Equal(new[] { 1.0f, 2.0f, 3.0f }, obstacles[0].position);
		// The stub's eulerAngles gives x from 2(w·x − y·z) = 0 and y from atan2(1, 0) = 90°, so
		// (0, 0.7071, 0, 0.7071) reads as about (0, 90, 0); Close absorbs the float error.
		Assert.Equal(new[] { 0.0f, 90.0f, 0.0f }, obstacles[0].rotation, new Close());
		Assert.Equal(40.0f, obstacles[0].scale);
		Assert.False(obstacles[0].isDynamic);
		Assert.True(obstacles[1].isDynamic);
		Assert.Equal(3, track.GetTotalWeight());
		Assert.Equal(2, track.GetTotalStaticColliders());
		Assert.Equal(14, track.GetTotalDynamicColliders());
	}

	[Fact]
	public void ListsTracksAndRenamesNamesWithSpaces () {
		TrackRepository repository = new GameObject("TrackRepository").AddComponent<TrackRepository>();
		NewTrack("Hill_Climb").SaveTrack();
		NewTrack("Night Ride").SaveCustomTrack();
		NewTrack("Dune").SaveOnlineTrack();
		Track paths = new Track();

		Assert.Equal(new[] { "Hill_Climb" }, repository.GetTrackList());
		Assert.Equal(new[] { "Night Ride" }, repository.GetCustomTrackList());
		// A name with a space is saved as Night_Ride.trk and listed back as Night Ride.
		Assert.True(File.Exists(paths.GetCustomDirectoryPath() + "/Night_Ride.trk"));
		Assert.False(File.Exists(paths.GetCustomDirectoryPath() + "/Night Ride.trk"));
		Assert.Equal(new[] { "Dune" }, repository.GetOnlineTrackList());
		// Once tracks.txt exists in the offline folder, its lines are returned as they are instead
		// of the saved file names.
		File.WriteAllText(paths.GetOfflineDirectoryPath() + "/tracks.txt", "Sand.trk|you|3\nDune.trk|me|9");
		Assert.Equal(new[] { "Sand.trk|you|3", "Dune.trk|me|9" }, repository.GetOnlineTrackList());
	}

	[Fact]
	public void ProcessesADownloadedTrackListInTheBackgroundTwice () {
		TrackRepository repository = new GameObject("TrackRepository").AddComponent<TrackRepository>();
		repository.ProcessTrackList(new[] { "Hill_Climb.trk|me|12", "Night_Ride.trk|you|3" });
		WaitFor(repository);
		Assert.Equal(new[] { "Hill Climb", "Night Ride" }, repository.TrackList);
		// TrackList gets each line's name before .trk with underscores turned to spaces;
		// LongTrackList keeps the whole lines.
		Assert.Equal(new[] { "Hill_Climb.trk|me|12", "Night_Ride.trk|you|3" }, repository.LongTrackList);

		repository.ProcessTrackList(new[] { "Dune.trk|me|9" });
		WaitFor(repository);
		Assert.Equal(new[] { "Dune" }, repository.TrackList);
		// A second call replaces both lists rather than adding to them.
		Assert.Equal(new[] { "Dune.trk|me|9" }, repository.LongTrackList);

		// a list read from a file that ends with a newline
		repository.ProcessTrackList("Sand.trk|you|3\n".Split('\n'));
		WaitFor(repository);
		// The empty last piece from the split gives an empty name instead of being dropped.
		Assert.Equal(new[] { "Sand", "" }, repository.TrackList);
	}

	private static void WaitFor (TrackRepository repository) {
		// Polls for up to 5000 ms; a timeout fails the test instead of hanging it.
		Assert.True(SpinWait.SpinUntil(() => repository.IsTaskComplete, 5000));
	}

	/// <summary>
	/// Floats within 0.01 count as equal; GetHashCode returns one value for all, which keeps it
	/// consistent with this loose equality.
	/// </summary>
	private class Close : System.Collections.Generic.IEqualityComparer<float> {
		public bool Equals (float a, float b) {
			return Math.Abs(a - b) < 0.01f;
		}

		public int GetHashCode (float f) {
			return 0;
		}
	}
}
