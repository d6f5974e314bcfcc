// Stand-ins for the ad services (Unity Ads, Google's rewarded video, the AdMob interstitial): they show
// no ad and pay nothing; they print what would be shown and report the outcome to the game.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported = true;
		public static bool isInitialized;

		/// <summary>The stand-in's own: the outcome every video reports; Finished unless a test sets another.</summary>
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		public static bool IsReady() { return isInitialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Console.WriteLine("[ad] Unity Ads video shown: " + result);
			options.resultCallback?.Invoke(result);
		}
	}
}

public static class GoogleMobileAd
{
	public static event Action OnRewardedVideoLoaded;
	public static event Action OnRewardedVideoAdClosed;

	public static void LoadRewardedVideo() { OnRewardedVideoLoaded?.Invoke(); }

	public static void ShowRewardedVideo()
	{
		Console.WriteLine("[ad] Google rewarded video shown");
		OnRewardedVideoAdClosed?.Invoke();
	}
}

public class AdMobBannerInterstitial : MonoBehaviour
{
	public void ShowBanner() { Console.WriteLine("[ad] interstitial shown"); }
}
