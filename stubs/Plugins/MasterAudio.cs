// Stand-in for the MasterAudio sound plugin. There is no audio device here: each call is logged and
// kept in Asked.
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio
{
	public static float MasterVolumeLevel = 1;
	public static List<string> Asked = new List<string>();

	public static void PlaySound(string sType) => Ask("PlaySound " + sType);
	public static void PlaySound3DAndForget(string sType, Transform sourceTrans) => Ask("PlaySound3DAndForget " + sType);
	public static void PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans) => Ask("PlaySound3DAtTransformAndForget " + sType);
	public static void StopAllOfSound(string sType) => Ask("StopAllOfSound " + sType);
	public static void FireCustomEvent(string customEventName, Vector3 eventOrigin) => Ask("FireCustomEvent " + customEventName);
	public static void StopEverything() => Ask("StopEverything");

	static void Ask(string call)
	{
		Debug.Log("MasterAudio." + call);
		Asked.Add(call);
	}
}
