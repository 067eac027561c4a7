/*
 * Checks what a first start sets up in its first frames and after two seconds, and that a second
 * start with the saved prefs skips the welcome panel; both tests require exactly one Audio object.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartLoadsTheSceneOfTheHourAndOpensTheMenu()
	{
		Run("frames 3");

		// Hours 7 to 18 load level 1 and other hours level 2; at 18:30, for example, Hour is 18,
		// so level 1.
		Assert.Equal(DateTime.Now.Hour > 6 && DateTime.Now.Hour < 19 ? 1 : 2, Application.loadedLevel);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Audio)));
		Assert.True(Find<Audio>("Audio").MenuMusic.isPlaying);
		Assert.Equal(3, Find<UIPanel>("HelloPanel").depth);
		Assert.Equal(WorldManager.EWorldType.Menu, WorldManager.Instance.currentWorldType);
		Assert.Equal("MenuSegment", WorldManager.Instance.currentNode.RelatedNode.name.Split('_')[0]);
		Assert.NotEmpty(WorldManager.Instance.currentNode.NodeExits);
		Assert.True(GameObject.FindGameObjectWithTag("MenuCamera").activeSelf);
		Assert.Null(GameObject.FindGameObjectWithTag("HudCamera"));
		Assert.DoesNotContain("no Interstitial cached for " + ChartboostController.BootUp, Log.ToString());

		// The boot-up interstitial is requested only after these two seconds, never in the first
		// frames.
		Run("seconds 2");
		Assert.Contains("no Interstitial cached for " + ChartboostController.BootUp, Log.ToString());
		Assert.Contains("Coins: ($) 0", Labels());
		Assert.Contains("Level: Level 1", Labels());
		Assert.Equal(1, UserData.Level1unLocked);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ASecondStartWithTheSavedPrefsIsNoFirstStart()
	{
		Run("frames 3");
		Start();
		Run("frames 3");
		Assert.Equal(0, Find<UIPanel>("HelloPanel").depth);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Audio)));
	}
}
