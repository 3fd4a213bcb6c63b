using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridge between the screens and the phone's ad network, store, achievements and analytics
/// services. Kept across scenes on the object tagged "plug", with one static instance.
/// </summary>
public class MyPluginManager : MonoBehaviour {

	public static MyPluginManager instance;

	public class InAppItem {
		public string currencyCode;
	}

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (this);
	}

	// Once the remove-ads purchase is saved, banners and interstitials are not shown any more.
	bool IsAdsRemoved () {
		return new PrefsStateSaver ().GetPrefsRemAdsValue ().ToLower ().Equals ("true");
	}

	public void BannerShow () {
		if (!IsAdsRemoved ()) {
			PhoneServices.Ads.ShowBanner ();
		}
	}

	public void BannerHide () {
		PhoneServices.Ads.HideBanner ();
	}

	public void LoadIronsourceInterstitialAd () {
		PhoneServices.Ads.LoadInterstitial ();
	}

	public void ShowIronsourceInterstitialAd () {
		if (!IsAdsRemoved ()) {
			PhoneServices.Ads.ShowInterstitial ();
		}
	}

	public void ShowIronsourceRewardedVideo (string placement) {
		PhoneServices.Ads.ShowRewardedVideo (placement, OnRewardedVideoWatched);
	}

	// The reward goes through the screen that asked for it, chosen by placement.
	void OnRewardedVideoWatched (string placement) {
		GameSimulationManager game = FindObjectOfType<GameSimulationManager> ();
		HomeManager home = FindObjectOfType<HomeManager> ();

		if (placement == "RewardContinue" && game) {
			game.OnVideoWatched ();
		} else if (placement == "RewardDoubleCcins" && game) {
			game.OnDoubleCoinsVideoWatched ();
		} else if (placement == "ExtraTime" && game) {
			game.OnExtraTimeVideoWatched ();
		} else if (placement == "RewardCoins" && home) {
			home.OnRewardWatchVideoCompleted ();
		}
	}

	public void PurchaseInAppItem (string productId) {
		PhoneServices.Store.Purchase (productId, OnPurchaseFinished);
	}

	// An unpaid answer changes nothing. A paid one is saved, then the open screen is told.
	void OnPurchaseFinished (string productId, bool isPaid) {
		if (!isPaid) {
			return;
		}

		PrefsStateSaver prefsStateSaver = new PrefsStateSaver ();
		GameSimulationManager game = FindObjectOfType<GameSimulationManager> ();

		if (productId == InAppData.IAP_REMADS) {
			prefsStateSaver.SetRemAdsPurchase ("true");
			if (game) {
				game.OnRemoveAdsSuccessful ();
			}
		} else if (productId == InAppData.IAP_UNLOCK_ALL_VEHICLES) {
			prefsStateSaver.SetUnlockVehiclesPurchase ("true");
			SimGarageManager garage = FindObjectOfType<SimGarageManager> ();
			if (garage) {
				garage.UnlockAllVehicles ();
			} else if (game) {
				game.OnUnlockAllVehiclesSuccessful ();
			}
		} else if (productId == InAppData.IAP_UNLOCK_ALL_LEVELS) {
			prefsStateSaver.SetUnlockLevelsPurchase ("true");
			LevelManager levels = FindObjectOfType<LevelManager> ();
			if (levels) {
				levels.UnlockAllLevels ();
			} else if (game) {
				game.OnUnlockAllLevelsSuccessful ();
			}
		} else if (productId == "iap_unlock_all") {
			PlayerPrefs.SetInt ("PREFS_ALL_LEVELS_COMPLETED", 1);
		}
	}

	public void SubmitAchievement (string id) {
		PhoneServices.Achievements.Submit (id);
	}

	public void ShowAchievements () {
		PhoneServices.Achievements.Show ();
	}

	public void GoogleAnalyticsTrackThisEvent (string category, string action, string label) {
		PhoneServices.Analytics.TrackEvent (category, action, label);
	}

	public static List<InAppItem> GetMyInAppItems () {
		List<InAppItem> items = new List<InAppItem> ();
		foreach (PhoneServices.Store.Product product in PhoneServices.Store.Products ()) {
			InAppItem item = new InAppItem ();
			item.currencyCode = product.currencyCode;
			items.Add (item);
		}
		return items;
	}
}
