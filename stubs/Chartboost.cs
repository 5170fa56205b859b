// Stand-in for the Chartboost ad SDK: it shows no real ad. A cached ad is shown by printing that it
// is on screen, and stays there until CloseAd (the user's close, stand-in only).
using System;
using UnityEngine;

namespace ChartboostSDK {
	public enum CBImpressionError { Internal, NoAdFound }

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class Chartboost {
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		/// <summary>
		/// This stub keeps one flag for each ad kind, shared by all locations and set at once by
		/// the cache calls, unlike the Chartboost SDK, which caches ads for each location and loads
		/// them over the network.
		/// </summary>
		static bool interstitialCached, videoCached;
		static bool? videoOpen;
		static CBLocation openLocation;

		public static bool hasInterstitial(CBLocation location) { return interstitialCached; }
		public static bool hasRewardedVideo(CBLocation location) { return videoCached; }

		public static void cacheInterstitial(CBLocation location) {
			interstitialCached = true;
			didCacheInterstitial?.Invoke(location);
		}

		public static void cacheRewardedVideo(CBLocation location) {
			videoCached = true;
			didCacheRewardedVideo?.Invoke(location);
		}

		public static void showInterstitial(CBLocation location) {
			if (!interstitialCached || shouldDisplayInterstitial?.Invoke(location) == false) return;
			interstitialCached = false;
			Open(false, location);
			didDisplayInterstitial?.Invoke(location);
		}

		public static void showRewardedVideo(CBLocation location) {
			if (!videoCached || shouldDisplayRewardedVideo?.Invoke(location) == false) return;
			videoCached = false;
			Open(true, location);
			didDisplayRewardedVideo?.Invoke(location);
		}

		static void Open(bool video, CBLocation location) {
			videoOpen = video;
			openLocation = location;
			Debug.Log("Chartboost: " + (video ? "a rewarded video" : "an interstitial") + " is on screen");
		}

		/// <summary>Stand-in only: the user closes the ad on screen.</summary>
		public static void CloseAd() {
			var location = openLocation;
			if (videoOpen == true) {
				videoOpen = null;
				didCompleteRewardedVideo?.Invoke(location, 1);
				didDismissRewardedVideo?.Invoke(location);
				didCloseRewardedVideo?.Invoke(location);
			}
			else if (videoOpen == false) {
				videoOpen = null;
				didDismissInterstitial?.Invoke(location);
				didCloseInterstitial?.Invoke(location);
			}
		}

		/// <summary>Stand-in only: forgets the cached and open ads (for tests).</summary>
		public static void Reset() { interstitialCached = videoCached = false; videoOpen = null; }
	}
}
