using UnityEngine.Advertisements;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Shows adverts through Unity Ads.
	/// </summary>
	public static class AdvertManager
	{
		public static bool AdvertsEnabled { get { return(Advertisement.isInitialized); } }

		public static void ShowAd()
		{
			if(AdvertsEnabled) { Advertisement.Show("video",null); }
		}

		/// <summary>
		/// The callback gets true only when the advert was watched to the end.
		/// </summary>
		public static void ShowRewardedAd(System.Action<bool> onFinished)
		{
			if(!AdvertsEnabled)
			{
				onFinished(false);
				return;
			}
			Advertisement.Show("rewardedVideo",new ShowOptions { resultCallback=result=>onFinished(result==ShowResult.Finished) });
		}
	}
}
