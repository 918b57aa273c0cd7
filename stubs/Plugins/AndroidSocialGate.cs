// Stand-in for Android's share sheet: the share is logged and the last one kept.
using UnityEngine;

public static class AndroidSocialGate
{
	public static string LastCaption, LastMessage, LastPackage;
	public static Texture2D LastImage;

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Debug.Log("Share with " + caption + ": " + message);
		LastCaption = caption;
		LastMessage = message;
		LastImage = texture;
		LastPackage = packageNamePattern;
	}
}
