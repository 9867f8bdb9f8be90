/*
 * Stand-in for the iOS plug-in that keeps a file out of the device's backup. There is no device
 * here, so it only logs the path.
 */
using UnityEngine;

public class FileModifier {
	public static void AddNoBackup(string path) {
		Debug.Log("AddNoBackup " + path);
	}
}
