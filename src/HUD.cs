using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Shows the run's distance while shown, marked once the record is broken.
	/// </summary>
	public class HUD : MonoBehaviour
	{
		bool newRecord;

		public void Show()
		{
			newRecord=false;
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void OnNewRecord()
		{
			newRecord=true;
		}

		void Update()
		{
			GetComponent<Text>().text=(int)GameManager.LevelManager.TotalDistance+"m"+(newRecord ? " NEW RECORD" : "");
		}
	}
}
