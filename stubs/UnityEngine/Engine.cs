/*
 * Stand-in for the Unity engine, which is not rebuilt here: the clock, the platform, the log, and
 * the host's part that the engine plays for the scripts (the live objects and running a frame).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RuntimePlatform {
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public static class Time {
		// Seconds since the start; the host moves it on between frames.
		public static float time;
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		public static string loadedLevelName = string.Empty;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Engine {
		// The live game objects, in the order they were made.
		public static List<GameObject> Objects = new List<GameObject>();

		// One frame: each enabled script's Start once before its first Update, then Update of every
		// enabled script of every object that was live when the frame began.
		public static void RunFrame() {
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject obj in Objects.ToArray())
				foreach (Component component in obj.components.ToArray())
					if (component is MonoBehaviour)
						scripts.Add((MonoBehaviour) component);
			foreach (MonoBehaviour script in scripts) {
				if (script && script.enabled && !script.started) {
					script.started = true;
					script.Call("Start");
				}
			}
			foreach (MonoBehaviour script in scripts)
				if (script && script.enabled)
					script.Call("Update");
		}
	}
}
