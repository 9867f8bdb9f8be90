using UnityEngine;
using Xunit;

// The scripts keep static state (Recorder.Instance, Time.time), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's part for the tests: an empty scene at time 0, and frames 0.05 s apart.
public abstract class Scene {
	protected Scene () {
		Engine.Objects.Clear();
		Time.time = 0.0f;
	}

	protected static void Run (int frames) {
		for (int i = 0; i < frames; i++) {
			Time.time += 0.05f;
			Engine.RunFrame();
		}
	}
}

