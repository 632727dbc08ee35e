// Stand-in for the ad service: there is no ad network here. It shows nothing and counts each
// interstitial request.
using System.Collections.Generic;

public class MarketingManager
{
	public enum MarketingAdType {Mobilecore};

	private static MarketingManager instance;

	public int InterstitialRequests;

	public static MarketingManager GetInstance()
	{
		if (instance == null)
		{
			instance = new MarketingManager();
		}
		return instance;
	}

	public void ShowInterstitial(System.Action callback, List<MarketingAdType> types)
	{
		InterstitialRequests++;
	}
}
