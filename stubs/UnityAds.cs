// Stand-in for Unity Ads (UnityEngine.Advertisements): what AdvertManager calls. Always ready; a shown
// advert prints a line and reports that it was watched to the end.
namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public System.Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Whether adverts are set up for the project (a setting of the Unity Editor).
		public static bool isInitialized=true;

		public static void Show(string placementId,ShowOptions showOptions)
		{
			System.Console.WriteLine("[advert] "+placementId);
			if(showOptions!=null) { showOptions.resultCallback(ShowResult.Finished); }
		}
	}
}
