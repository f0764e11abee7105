// Stand-in for the AdMob interstitial plug-in: ad services are not rebuilt, so it shows nothing.
using System;

public static class AdmobVNTIS_Interstitial
{
	public static void _showInterstitial ()
	{
		Console.WriteLine ("an interstitial ad would show here");
	}
}
