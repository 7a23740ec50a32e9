// The plain service stand-ins (no network, no store, no image effects): the Chartboost ad SDK, the
// Standard Assets Grayscale image effect and the AndroidPurchases billing plugin. Each below says
// what it stands in for.
using System.Collections.Generic;

namespace ChartboostSDK
{
	// Stand-in for the Chartboost SDK's CBLocation: a named ad location; only Default is used.
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation ("Default");

		CBLocation (string name) { this.name = name; }

		public string name { get; }
	}

	// Stand-in for the Chartboost SDK's Chartboost: no ad is shown; the interstitials asked for are
	// counted per location. Stand-in-only: InterstitialsShown(location); the core's test reset calls
	// Reset().
	public static class Chartboost
	{
		static readonly Dictionary<string, int> interstitials = new Dictionary<string, int> ();

		public static void showInterstitial (CBLocation location)
		{
			interstitials.TryGetValue (location.name, out int count);
			interstitials[location.name] = count + 1;
		}

		public static int InterstitialsShown (CBLocation location)
		{
			return interstitials.TryGetValue (location.name, out int count) ? count : 0;
		}

		internal static void Reset () { interstitials.Clear (); }
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Stand-in for the Standard Assets Grayscale image effect: nothing is rendered, so it is only a
	// MonoBehaviour whose enabled flag the scripts switch.
	public class Grayscale : UnityEngine.MonoBehaviour
	{
	}
}

// Stand-in for the game's Android in-app billing plugin: no store is reached. StartInAppBilling
// records that billing started; PurchaseItem records the request and answers unpaid, so nothing
// here ever sets CoinsToAdd (only a test's own call may). BillingStarted and Requests are
// stand-in-only reads; the core's test reset calls Reset().
public static class AndroidPurchases
{
	public static bool BillingStarted { get; private set; }
	public static List<string> Requests { get; } = new List<string> ();
	public static int CoinsToAdd { get; set; }

	public static void StartInAppBilling () { BillingStarted = true; }

	public static void PurchaseItem (string id) { Requests.Add (id); }

	internal static void Reset ()
	{
		BillingStarted = false;
		Requests.Clear ();
		CoinsToAdd = 0;
	}
}
