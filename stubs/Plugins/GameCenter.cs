// Stand-in for the Game Center sign-in service: no player signs in unless a test sets one.
using System;
using UnityEngine;

public class GameCenterPlayer
{
	public string playerId, alias;
}

public static class GameCenterManager
{
	public static GameCenterPlayer player;
	public static event Action<ISN_Result> OnAuthFinished;

	public static void init() => OnAuthFinished?.Invoke(new ISN_Result { IsSucceeded = player != null });
}

public class ISN_Result
{
	public bool IsSucceeded;
}

public static class IOSNativePopUpManager
{
	public static string LastMessage;

	public static void showMessage(string title, string message)
	{
		LastMessage = message;
		Debug.Log(title + ": " + message);
	}
}
