// Stand-in for the Chartboost ad service: it prints what was asked and shows no ad.
using System;

namespace ChartboostSDK {
	public enum CBLocation { Default }

	public static class Chartboost {
		public static void cacheInterstitial(CBLocation location) => Console.WriteLine("Chartboost: cacheInterstitial at " + location);
		public static void showInterstitial(CBLocation location) => Console.WriteLine("Chartboost: showInterstitial at " + location + " (no ad is shown)");
	}
}
