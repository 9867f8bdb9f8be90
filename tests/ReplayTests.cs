/*
 * Drives the recorder through the stub engine at 0.05 s a frame: each test records a few seconds
 * of bikes, sounds, particles or fireworks, then replays them and checks what the scene shows at
 * given replay times. N frames after a start the replay stands at N × 0.05 s, so 20 frames are 1
 * s. Checks sit a frame or more before and after each recorded moment, such as after 9 and 11
 * frames around an event at 0.5 s.
 */
using UnityEngine;
using Xunit;

// Stands for the game's own script that drives an object: x follows the clock.
public class Drive : MonoBehaviour {
	public float speed = 1.0f;

	void Update () {
		transform.position = new Vector3(Time.time * speed, 0.0f, 0.0f);
	}
}

public class ReplayTests : Scene {
	private Recorder recorder;

	/// <summary>
	/// Scene's constructor runs first and empties the scene, so the recorder is the first live
	/// object and its Update runs ahead of every script made later in each frame.
	/// </summary>
	public ReplayTests () {
		recorder = new GameObject("Recorder").AddComponent<Recorder>();
	}

	/// <summary>
	/// The Rigidbody lets the tests see whether replay makes the body kinematic and gravity-free
	/// and whether restart undoes that.
	/// </summary>
	private GameObject Bike (string name) {
		GameObject bike = new GameObject(name);
		bike.AddComponent<Drive>();
		bike.AddComponent<Rigidbody>();
		return bike;
	}

	// Records two seconds of a bike named Moto(Clone) that x = time drives.
	private GameObject RecordMoto () {
		GameObject moto = Bike("Moto(Clone)");
		recorder.RegisterRecordedObject(moto.transform, "Drive", false);
		recorder.StartRecording();
		// With the clock at 0 beforehand, recording covers 0 to 2.0 s.
		Run(40);
		recorder.StopRecording();
		return moto;
	}

	[Fact]
	public void RecordsAnObjectAndReplaysItAlongItsPath () {
		GameObject moto = Bike("Moto(Clone)");
		GameObject fast = Bike("Fast");
		fast.GetComponent<Drive>().speed = 2.0f;
		recorder.RegisterRecordedObject(moto.transform, "Drive", false);
		recorder.RegisterRecordedObject(fast.transform, 1.0f, "Drive", false);
		recorder.StartRecording();
		Run(40);
		recorder.StopRecording();

		recorder.StartPlayback(false);
		Run(1);
		// One frame after the start, Drive must be off, so it no longer writes x = time.
		Assert.False(moto.GetComponent<Drive>().enabled);
		Assert.True(moto.transform.rigidbody.isKinematic);
		Assert.False(moto.transform.rigidbody.useGravity);
		Run(19);
		// 20 frames in, the replay is at 1 s while the clock is at 3.0 s: x near 1 and near 2
		// shows recorded positions, where Drive would give 3 and 6.
		Assert.InRange(moto.transform.position.x, 0.85f, 1.15f);
		Assert.InRange(fast.transform.position.x, 1.7f, 2.3f);
		Assert.False(recorder.IsPlaybackEnded);
		// 50 frames, 2.5 s, go past the 2 s recorded, so the replay must report its end; at 1 s it
		// had not.
		Run(30);
		Assert.True(recorder.IsPlaybackEnded);
	}

	[Fact]
	public void APausedReplayStaysPutAndGoesOnFromThere () {
		AudioSource engine = recorder.gameObject.AddComponent<AudioSource>();
		RecordMotoSound sound = recorder.gameObject.AddComponent<RecordMotoSound>();
		sound.InitScript(new AudioClip(), new AudioClip(), new AudioClip(), 1.0f);
		// The one engine-sound sample is added at clock 0, before RecordMoto starts recording; the
		// engine is expected to play 0.5 s into the replay.
		sound.AddFrameData(true, 0, 0.0f);
		GameObject moto = RecordMoto();

		recorder.StartPlayback(true);
		Run(10);
		Assert.True(engine.isPlaying);
		recorder.PausePlayBack();
		// One frame lets the pause take hold; from then the position must not change for 20
		// frames.
		Run(1);
		Vector3 paused = moto.transform.position;
		Run(20);
		Assert.Equal(paused, moto.transform.position);
		Assert.False(engine.isPlaying);

		recorder.StartPlayback(true);
		// The pause came at clock 2.5 and the resume at 3.55 s, so StartTime must move forward by
		// that gap, leaving about 0.5 s of replay counted.
		Assert.InRange(Time.time - recorder.StartTime, 0.45f, 0.55f);
		Run(10);
		Assert.True(engine.isPlaying);
		// Ten more frames take the replay to about 1 s, so x is near 1.
		Assert.InRange(moto.transform.position.x, 0.85f, 1.15f);
	}

	[Fact]
	public void AStoppedReplayIsBackAtTheFirstSample () {
		GameObject moto = RecordMoto();
		recorder.StartPlayback(false);
		Run(50);
		Assert.True(recorder.IsPlaybackEnded);

		recorder.StopPlayBack();
		Run(1);
		Vector3 first = moto.transform.position;
		// After a stop the bike goes back to the first recorded sample, x about 0.25, and stays
		// there; stopping also clears the ended state.
		Assert.InRange(first.x, 0.2f, 0.3f);
		Run(10);
		Assert.Equal(first, moto.transform.position);
		Assert.False(recorder.IsPlaybackEnded);

		recorder.StartPlayback(false);
		Run(10);
		// A new start replays from the beginning: 10 frames, 0.5 s, put x near 0.5.
		Assert.InRange(moto.transform.position.x, 0.35f, 0.65f);
	}

	[Fact]
	public void RestartGivesObjectsBackAndDestroysDeleteParentOnes () {
		GameObject holder = new GameObject("Holder");
		GameObject ramp = Bike("Ramp");
		ramp.transform.parent = holder.transform;
		// The ramp is a child of Holder and registered with the last flag true; 5 frames into the
		// replay it must have no parent.
		recorder.RegisterRecordedObject(ramp.transform, "Drive", true);
		GameObject moto = RecordMoto();
		recorder.StartPlayback(false);
		Run(5);
		Assert.Null(ramp.transform.parent);

		recorder.SetRestart();
		Run(1);
		Assert.True(moto.GetComponent<Drive>().enabled);
		Assert.False(moto.transform.rigidbody.isKinematic);
		Assert.True(moto.transform.rigidbody.useGravity);
		// The ramp was detached from Holder, so the stub's bool operator is false here only
		// through the ramp's own destroyed flag, while Holder stays live.
		Assert.False(ramp);
		Assert.True(holder);
		Run(1);
		// x equals the clock again, so Drive moves the bike once more.
		Assert.Equal(Time.time, moto.transform.position.x);

		// nothing recorded since the restart: the replay ends at once and stopping leaves the bike
		recorder.StartPlayback(false);
		Run(1);
		Assert.True(recorder.IsPlaybackEnded);
		Vector3 left = moto.transform.position;
		recorder.StopPlayBack();
		Run(1);
		Assert.Equal(left, moto.transform.position);
	}

	[Fact]
	public void EngineSoundSwitchesClipsAtTheirTimesOnlyWithSound () {
		AudioSource source = recorder.gameObject.AddComponent<AudioSource>();
		RecordMotoSound sound = recorder.gameObject.AddComponent<RecordMotoSound>();
		AudioClip[] clips = { new AudioClip(), new AudioClip(), new AudioClip() };
		sound.InitScript(clips[0], clips[1], clips[2], 0.7f);
		recorder.StartRecording();
		Run(10);
		// Samples fall at 0.5 s (index 0, 0.0), 1.0 s (index 2, 1.5) and 1.5 s (false); recording
		// ends at 1.75 s.
		sound.AddFrameData(true, 0, 0.0f);
		Run(10);
		sound.AddFrameData(true, 2, 1.5f);
		Run(10);
		sound.AddFrameData(false, 2, 0.0f);
		Run(5);
		recorder.StopRecording();

		recorder.StartPlayback(false);
		// Replay without sound must not start the source at any point of its 1.25 s.
		Run(25);
		Assert.False(source.isPlaying);
		recorder.StopPlayBack();
		Run(1);

		recorder.StartPlayback(true);
		Run(9);
		Assert.False(source.isPlaying);
		Run(2);
		// 9 frames (0.45 s) are before the first sample and 11 (0.55 s) after it: clip 0 plays at
		// the volume given to InitScript.
		Assert.True(source.isPlaying);
		Assert.Same(clips[0], source.clip);
		Assert.Equal(0.7f, source.volume);
		Run(10);
		Assert.Same(clips[2], source.clip);
		// At 1.05 s the second sample holds: index 2 picks the third clip and 1.5 becomes the
		// source's time.
		Assert.Equal(1.5f, source.time);
		Run(10);
		// At 1.55 s the third sample, with false, has stopped the source.
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void AOneShotIsPlayedOnceAtItsTime () {
		GameObject door = new GameObject("Door");
		AudioSource source = door.AddComponent<AudioSource>();
		RecordedAnimatedObject animated = door.AddComponent<RecordedAnimatedObject>();
		AudioClip creak = new AudioClip();
		animated.InitScript(new AudioClip(), creak, 1.0f);
		recorder.StartRecording();
		Run(10);
		// Recorded at 0.5 s of replay time; index 1 names the second clip given to InitScript, the
		// creak.
		animated.RecordSoundData(Time.time - recorder.StartTime, 1);
		Run(10);
		recorder.StopRecording();

		recorder.StartPlayback(true);
		Run(9);
		Assert.Empty(source.oneShots);
		Run(12);
		// Nothing by 0.45 s, and by 1.05 s exactly one creak, so the sample is not played twice.
		Assert.Equal(new[] { creak }, source.oneShots);
	}

	[Fact]
	public void FireworksAreSpawnedAtTheirPlaceFromThePrefabForSound () {
		GameObject simple = new GameObject("Simple");
		GameObject complete = new GameObject("Complete");
		RecordedFirework fireworks = new GameObject("Fireworks").AddComponent<RecordedFirework>();
		// Index 0 is left null; the recorded index 1 picks Simple or Complete.
		fireworks.FireworkSimple = new Transform[] { null, simple.transform };
		fireworks.FireworkComplete = new Transform[] { null, complete.transform };
		recorder.StartRecording();
		Run(10);
		fireworks.RecordData(1, new Vector3(3.0f, 4.0f, 5.0f));
		Run(5);
		recorder.StopRecording();

		recorder.StartPlayback(true);
		Run(9);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Complete(Clone)");
		Run(12);
		// With sound, one clone of Complete appears between 0.45 and 1.05 s at the recorded place;
		// the name comes from the stub's Instantiate.
		GameObject spawned = Assert.Single(Engine.Objects, o => o.name == "Complete(Clone)");
		Assert.Equal(new Vector3(3.0f, 4.0f, 5.0f), spawned.transform.position);

		recorder.StopPlayBack();
		Run(1);
		recorder.StartPlayback(false);
		Run(12);
		// Replayed without sound, the Simple prefab is used instead.
		Assert.Single(Engine.Objects, o => o.name == "Simple(Clone)");
	}

	[Fact]
	public void BikeParticlesAndWheelSoundFollowWhatWasSampled () {
		// The level name must be Game; the next test shows the particle script turning itself off
		// elsewhere.
		Application.loadedLevelName = "Game";
		GameObject bike = new GameObject("Bike");
		GameObject wheel = new GameObject("RearWheel");
		wheel.transform.parent = bike.transform;
		AudioSource wheelSound = wheel.AddComponent<AudioSource>();
		GameObject dust = new GameObject("Dust");
		dust.transform.parent = bike.transform;
		ParticleEmitter emitter = dust.AddComponent<ParticleEmitter>();
		dust.AddComponent<RecordedParticle>().bikeParticleEmitter = emitter;
		recorder.StartRecording();
		emitter.emit = false;
		Run(20);
		emitter.emit = true;
		// The first recorded second has no dust and a silent wheel, the second dust blowing back
		// and the wheel sound on.
		emitter.localVelocity = new Vector3(-8.0f, 15.0f, 0.0f);
		wheelSound.Play();
		Run(20);
		recorder.StopRecording();
		emitter.localVelocity = Vector3.zero;
		// Reset after recording, so replay has to bring both back.
		wheelSound.Stop();

		recorder.StartPlayback(true);
		Run(10);
		Assert.False(emitter.emit);
		Assert.False(wheelSound.isPlaying);
		Run(20);
		Assert.True(emitter.emit);
		Assert.True(wheelSound.isPlaying);
		// At 1.5 s the second state holds; the range lets x fall short of the recorded -8.
		Assert.InRange(emitter.localVelocity.x, -8.0f, -7.0f);

		recorder.PausePlayBack();
		Run(1);
		Assert.False(emitter.enabled);
		// Pausing must disable the emitter and stop the wheel sound.
		Assert.False(wheelSound.isPlaying);

		// nothing recorded since the restart: playing and stopping keep the emitter going
		recorder.SetRestart();
		Run(1);
		recorder.StartPlayback(true);
		Run(1);
		recorder.PausePlayBack();
		Run(1);
		recorder.StopPlayBack();
		Run(1);
		Assert.True(emitter.enabled);
	}

	[Fact]
	public void BikeParticlesRecordNothingOutsideTheGame () {
		Application.loadedLevelName = "Menu";
		GameObject bike = new GameObject("Bike");
		new GameObject("RearWheel").transform.parent = bike.transform;
		GameObject dust = new GameObject("Dust");
		dust.transform.parent = bike.transform;
		RecordedParticle particle = dust.AddComponent<RecordedParticle>();
		Run(1);
		// After one frame outside the Game level, the script must have disabled itself.
		Assert.False(particle.enabled);
	}

	[Fact]
	public void RollerSoundReplaysItsPlayingStateAndEasesThePitch () {
		GameObject roller = new GameObject("Roller");
		AudioSource source = roller.AddComponent<AudioSource>();
		roller.AddComponent<RecorderRollerSound>().InitScript(0.6f);
		recorder.StartRecording();
		Run(10);
		source.Play();
		source.pitch = 1.5f;
		Run(20);
		recorder.StopRecording();
		source.Stop();
		source.pitch = 1.0f;

		recorder.StartPlayback(true);
		Run(8);
		Assert.False(source.isPlaying);
		Run(12);
		Assert.True(source.isPlaying);
		Assert.Equal(0.6f, source.volume);
		// Playing began at 0.5 s: at 0.4 s it is off, at 1.0 s on at the InitScript volume of 0.6,
		// with the pitch allowed to lag just below the recorded 1.5.
		Assert.InRange(source.pitch, 1.4f, 1.5f);
	}
}
