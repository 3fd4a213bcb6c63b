// Stand-in for the phone's services behind MyPluginManager: the ad network (banner, interstitial,
// rewarded video), the store (in-app billing), achievements and analytics. Nothing reaches a real
// service: ads print what they show, a rewarded video reports watched, and the store answers
// unpaid unless a test asks it, by its own call, to answer paid once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhoneServices
{
    public static class Ads
    {
        public static void ShowBanner() => Debug.Log("[ads] banner shown");

        public static void HideBanner() => Debug.Log("[ads] banner hidden");

        public static void LoadInterstitial() => Debug.Log("[ads] interstitial loaded");

        public static void ShowInterstitial() => Debug.Log("[ads] interstitial shown");

        /// <summary>Shows the video, then reports it watched for that placement.</summary>
        public static void ShowRewardedVideo(string placement, Action<string> onWatched)
        {
            Debug.Log("[ads] rewarded video shown: " + placement);
            onWatched(placement);
        }
    }

    public static class Store
    {
        public sealed class Product
        {
            public string id;
            public string currencyCode;
        }

        static readonly string[] productIds = { "iap_rem_ads", "iap_unlock_all_vehicles", "iap_unlock_all_levels", "iap_unlock_all" };
        static bool paidOnce;

        /// <summary>For tests only: the next purchase is answered paid.</summary>
        public static void AnswerNextPurchasePaid() => paidOnce = true;

        /// <summary>For tests only: the store lists no products, as before it has loaded them.</summary>
        public static bool Empty;

        /// <summary>Priced in the currency of the setting STORE_CURRENCY, USD unless set.</summary>
        public static List<Product> Products()
        {
            string currency = Environment.GetEnvironmentVariable("STORE_CURRENCY");
            List<Product> products = new List<Product>();
            foreach (string id in Empty ? Array.Empty<string>() : productIds)
                products.Add(new Product { id = id, currencyCode = string.IsNullOrEmpty(currency) ? "USD" : currency });
            return products;
        }

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = paidOnce;
            paidOnce = false;
            Debug.Log("[store] purchase " + productId + ": " + (paid ? "paid" : "not paid"));
            onResult(productId, paid);
        }
    }

    public static class Achievements
    {
        public static readonly List<string> Submitted = new List<string>();

        public static void Submit(string id)
        {
            Submitted.Add(id);
            Debug.Log("[achievements] submitted " + id);
        }

        public static void Show() => Debug.Log("[achievements] shown: " + string.Join(", ", Submitted));
    }

    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void TrackEvent(string category, string action, string label)
        {
            Events.Add(category + "/" + action + "/" + label);
            Debug.Log("[analytics] " + category + " / " + action + " / " + label);
        }
    }
}
