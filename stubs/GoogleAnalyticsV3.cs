// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3): a logged screen prints its name.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title) { print("[analytics] "+title); }
}
