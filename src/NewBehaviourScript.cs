using UnityEngine;

/// <summary>
/// Holds a GoogleAnalyticsV3 reference set in the Inspector; Start and Update do nothing.
/// </summary>
public class NewBehaviourScript : MonoBehaviour 
{
	public GoogleAnalyticsV3 googleAnalytics;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
