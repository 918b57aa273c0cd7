/*
 * Tests for sharing, ads and sign-in. Each test drives the game through GameTest helpers such as
 * Play, Boot, Engine.Run and SetAdManager. It then checks what was recorded on AndroidSocialGate,
 * AndroidAdMobController and IOSNativePopUpManager.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ShareTests : GameTest
{
	/// <summary>
	/// Counts OnDisable calls, so attaching it to the death panel shows whether sharing hid the
	/// panel.
	/// </summary>
	class PanelWatch : MonoBehaviour
	{
		public int hidden;

		void OnDisable()
		{
			hidden++;
		}
	}

	[Fact]
	public void ShareHandsTheTimeAndAScreenshotToTheApp()
	{
		GameController game = Play(EasySurvival);
		Fall(Spawn(game));
		Engine.Run(2);
		// Attached only after the run, so every counted disable comes from the share call.
		PanelWatch watch = game.deathPanel.AddComponent<PanelWatch>();
		PA_SocialController social = Object.FindObjectOfType<PA_SocialController>();

		social.ShareTwitter();
		Engine.Frame();
		Assert.Equal("I survived for " + game.scoreText.text + " on Easy Survival!! Beat that!!", AndroidSocialGate.LastMessage);
		Assert.Equal(("Twitter", "twi", 800, 480), (AndroidSocialGate.LastCaption, AndroidSocialGate.LastPackage, AndroidSocialGate.LastImage.width, AndroidSocialGate.LastImage.height));
		// The panel was hidden exactly once, is missing from the captured image, and is active
		// again afterwards.
		Assert.Equal(1, watch.hidden);
		Assert.DoesNotContain(game.deathPanel, AndroidSocialGate.LastImage.shows);
		Assert.True(game.deathPanel.activeSelf);

		social.ShareFB();
		Engine.Frame();
		Assert.Equal(("Facebook", "facebook.katana"), (AndroidSocialGate.LastCaption, AndroidSocialGate.LastPackage));
	}
}

public class AdsTests : GameTest
{
	[Fact]
	public void BannerShowsOnlyOnTheTitleAndRefreshesFromTheThirdShow()
	{
		// Zeroing the count makes Boot's banner the first show. The two later ShowTitleBanner
		// calls become the second and third shows: refreshes stay 0 after the second and reach 1
		// after the third.
		SetAdManager("_titleShowCount", 0);
		TitleCanvasManager title = Boot();
		GoogleMobileAdBanner banner = AndroidAdMobController.instance.banner;
		Assert.True(banner.IsVisible);
		title.Play();
		Engine.Run(0.06);
		Assert.False(banner.IsVisible);
		AdManager.ShowTitleBanner();
		Assert.False(banner.IsVisible);
		AdManager.HideTitleBanner();
		Assert.Equal(0, banner.refreshes);
		AdManager.ShowTitleBanner();
		AdManager.HideTitleBanner();
		Assert.Equal(1, banner.refreshes);
	}

	[Fact]
	public void InterstitialShowsOnlyALoadedAdAtTheLatestOnTheFourthTry()
	{
		TitleCanvasManager title = Boot();
		AndroidAdMobController ads = AndroidAdMobController.instance;
		// With no ad ready, five attempts must not raise the show count.
		SetAdManager("IsInterstisialsAdReady", false);
		SetAdManager("_interstitialAttempts", 0);
		int shows = ads.shows;
		for (int i = 0; i < 5; i++)
			AdManager.ShowInterstitial();
		Assert.Equal(shows, ads.shows);

		SetAdManager("_interstitialAttempts", 0);
		// After the load event, four attempts give exactly one show.
		ads.dispatch("on_interstitial_ad_loaded");
		for (int i = 0; i < 4; i++)
			AdManager.ShowInterstitial();
		Assert.Equal(shows + 1, ads.shows);

		// The opened ad is used up: the next countdown loads another.
		int loads = ads.loads;
		title.Play();
		Engine.Run(0.1);
		Assert.Equal(loads + 1, ads.loads);
	}
}

public class SignInTests : GameTest
{
	[Fact]
	public void SignInPopsUpTheResult()
	{
		Boot();
		Assert.Equal("Player auth failed", IOSNativePopUpManager.LastMessage);
		// Resets state so the second Boot signs in with the player set below.
		Clean();
		GameCenterManager.player = new GameCenterPlayer { playerId = "G:42", alias = "Ann" };
		try
		{
			Boot();
			Assert.Equal("ID: G:42\nAlias: Ann", IOSNativePopUpManager.LastMessage);
		}
		finally
		{
			// Runs even if an assert fails, so later tests don't inherit the static player.
			GameCenterManager.player = null;
		}
	}
}
