// Stand-in for the AdMob plugin (the ad service). There is no network here, so no ad ever loads by
// itself: the service's events are dispatched only when its callers, or a test, dispatch them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidAdMobController
{
	static AndroidAdMobController _instance;
	public static AndroidAdMobController instance => _instance ?? (_instance = new AndroidAdMobController());

	Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();
	public int loads, shows;
	public GoogleMobileAdBanner banner;

	public void Init(string adUnitId) => Debug.Log("AdMob Init " + adUnitId);
	public void SetInterstisialsUnitID(string adUnitId) => Debug.Log("AdMob interstitial unit " + adUnitId);
	public void AddKeyword(string keyword) => Debug.Log("AdMob keyword " + keyword);
	public void TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => Debug.Log("AdMob child directed " + tagForChildDirectedTreatment);

	public void addEventListener(string eventName, Action listener)
	{
		if (!listeners.ContainsKey(eventName))
			listeners[eventName] = new List<Action>();
		listeners[eventName].Add(listener);
	}

	public void dispatch(string eventName)
	{
		if (listeners.TryGetValue(eventName, out List<Action> list))
			list.ForEach(a => a());
	}

	public void LoadInterstitialAd() => loads++;

	public void ShowInterstitialAd()
	{
		shows++;
		dispatch("on_interstitial_ad_opened");
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => banner = new GoogleMobileAdBanner();
}

public class GoogleMobileAdBanner
{
	public bool ShowOnLoad = true, IsVisible;
	public int refreshes;

	public void Show() => IsVisible = true;
	public void Hide() => IsVisible = false;
	public void Refresh() => refreshes++;
}

public enum GADBannerSize { SMART_BANNER }
