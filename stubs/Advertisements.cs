// Stand-in for the ad service: shows no ad, prints one line a call.
using System;

public enum BannerPosition { BOTTOM }
public enum BannerType { SmartBanner }

public class Advertisements
{
	public static Advertisements Instance = new Advertisements();

	public void HideBanner()
	{
		Console.WriteLine("Ad: hide banner");
	}

	public void ShowBanner(BannerPosition position, BannerType type)
	{
		Console.WriteLine("Ad: banner " + position + " " + type);
	}

	public void ShowInterstitial(Action interstitialClosed)
	{
		Console.WriteLine("Ad: interstitial");
	}
}
