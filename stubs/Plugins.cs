// Stand-ins for the game's Android plug-ins: Play Games, Prime31's billing, AdMob and Chartboost. They are services
// that can't run here, so they print what they are asked. Billing answers unpaid: the inventory holds only what a
// test's own call puts in GoogleIAB.bought.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void Activate() => Engine.Log("Play Games: activated as the social platform");
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj) => Engine.Log("logObject: [" + string.Join(", ", ((IEnumerable)obj).Cast<object>()) + "]");
	}
}

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init(string appId, string appSignature) => Engine.Log("Chartboost: init");
		public static void showInterstitial(string location) => Engine.Log("Chartboost: interstitial shown");
	}
}

public class GooglePurchase
{
	public string productId;
	public override string ToString() => productId;
}

public class GoogleSkuInfo { }

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;

	internal static void BillingSupported() => billingSupportedEvent?.Invoke();
	internal static void Inventory(List<GooglePurchase> purchases) => queryInventorySucceededEvent?.Invoke(purchases, new List<GoogleSkuInfo>());
	internal static void Purchased(string product) => purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = product });
}

public static class GoogleIAB
{
	// What the store holds as paid for; only a test puts anything here.
	public static readonly HashSet<string> bought = new HashSet<string>();

	public static void init(string publicKey)
	{
		Engine.Log("Billing: init");
		GoogleIABManager.BillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Log("Billing: inventory asked for " + string.Join(", ", skus));
		GoogleIABManager.Inventory(skus.Where(bought.Contains).Select(s => new GooglePurchase { productId = s }).ToList());
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = bought.Contains(sku);
		Engine.Log($"Billing: purchase of {sku} asked: " + (paid ? "paid" : "not paid"));
		if (paid) GoogleIABManager.Purchased(sku);
	}
}

public static class AdMobAndroid
{
	static bool loaded;

	public static void requestInterstital(string adUnitId)
	{
		Engine.Log("AdMob: interstitial requested");
		loaded = true;
	}

	// A requested interstitial shows once.
	public static void displayInterstital()
	{
		if (loaded) Engine.Log("AdMob: interstitial shown");
		loaded = false;
	}
}
