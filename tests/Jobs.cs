using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, on fresh app state, and plays it with the example's commands.
public class Jobs
{
	readonly StringWriter output = new StringWriter();

	public Jobs()
	{
		GameVars.removeAds = GameVars.unlockAllLevels = GameVars.isLoggedIn = GameVars.closeBtnClicked = false;
		GameVars.timesFailed = 0;
		PlayerPrefs.DeleteAll();
		GoogleIAB.bought.Clear();
		Social.refuseSignIn = false;
		Console.SetOut(output);
		Host.Start();
	}

	void Play(params string[] commands)
	{
		foreach (string command in commands) Host.Run(command);
	}

	static T Get<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));

	[Fact]
	public void StartShowsTheLevelButtons()
	{
		Play("tap 520 100");
		Assert.Null(GameObject.Find("MainMenu"));
		Assert.NotNull(GameObject.Find("LevelButtons"));
	}
}
