using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// A menu screen that fades its CanvasGroup and slides in or out; active while shown.
	/// </summary>
	public class MenuScreen : MonoBehaviour
	{
		public enum TransitionDirection { Forward, Back }

		[Tooltip("How far the screen slides during a transition")]
		public float slideDistance=400f;

		Tween tween;

		public void Show(float time,TransitionDirection direction,Callback onCompleted)
		{
			gameObject.SetActive(true);
			// Going forward the screen comes in from the right, going back from the left.
			Transition(direction==TransitionDirection.Forward ? slideDistance : -slideDistance,0f,0f,1f,time,onCompleted);
		}

		public void Hide(float time,TransitionDirection direction,Callback onCompleted)
		{
			if(time<=0f)
			{
				if(tween!=null) { SimpleTweener.RemoveTween(tween); }
				gameObject.SetActive(false);
				if(onCompleted!=null) { onCompleted(); }
				return;
			}
			Transition(0f,direction==TransitionDirection.Forward ? -slideDistance : slideDistance,1f,0f,time,()=>
			{
				gameObject.SetActive(false);
				if(onCompleted!=null) { onCompleted(); }
			});
		}

		void Transition(float fromX,float toX,float fromAlpha,float toAlpha,float time,Callback onCompleted)
		{
			if(tween!=null) { SimpleTweener.RemoveTween(tween); }
			CanvasGroup group=GetComponent<CanvasGroup>();
			tween=SimpleTweener.AddTween<float>(()=>0f,t=>
			{
				group.alpha=Mathf.Lerp(fromAlpha,toAlpha,t);
				transform.localPosition=new Vector3(Mathf.Lerp(fromX,toX,t),0f,0f);
			},1f,time).OnCompleted(onCompleted);
		}
	}
}
