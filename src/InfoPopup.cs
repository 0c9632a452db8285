using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Shows a message that fades in, stays, then fades out.
	/// </summary>
	public class InfoPopup : MonoBehaviour
	{
		Tween tween;

		public void ShowMessage(string msg,float showTime,float fadeTime)
		{
			GetComponent<Text>().text=msg;
			CanvasGroup group=GetComponent<CanvasGroup>();
			if(tween!=null) { SimpleTweener.RemoveTween(tween); }
			// The tweened value is the time shown so far; alpha rises and falls over the fades at each end.
			float total=showTime+2f*fadeTime;
			tween=SimpleTweener.AddTween<float>(()=>0f,t=>group.alpha=Mathf.Min(1f,Mathf.Min(t,total-t)/fadeTime),total,total);
		}
	}
}
