using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia.SimpleTween
{
	public delegate void Callback();

	/// <summary>
	/// One running change of a value, from where it stood to its target over a time.
	/// </summary>
	public class Tween
	{
		System.Action<float> apply;
		float duration;
		float elapsed;
		Callback onCompleted;

		internal Tween(System.Action<float> apply,float duration)
		{
			this.apply=apply;
			this.duration=duration;
		}

		public Tween OnCompleted(Callback callback)
		{
			onCompleted=callback;
			return(this);
		}

		internal bool Advance(float deltaTime)
		{
			elapsed+=deltaTime;
			apply(duration>0f ? Mathf.Min(1f,elapsed/duration) : 1f);
			return(elapsed>=duration);
		}

		internal void Complete()
		{
			if(onCompleted!=null) { onCompleted(); }
		}
	}

	/// <summary>
	/// Advances every tween each frame on unscaled time, so menus and fades run while the game is paused.
	/// </summary>
	public class SimpleTweener : MonoBehaviour
	{
		static SimpleTweener instance;
		List<Tween> tweens=new List<Tween>();

		static SimpleTweener Instance
		{
			get
			{
				if(!instance) { instance=new GameObject("SimpleTweener").AddComponent<SimpleTweener>(); }
				return(instance);
			}
		}

		public static Tween AddTween<T>(System.Func<T> getter,System.Action<T> setter,T target,float time)
		{
			// Only floats are tweened; the value starts from where it stands now.
			float from=(float)(object)getter();
			float to=(float)(object)target;
			Tween tween=new Tween(t=>setter((T)(object)Mathf.Lerp(from,to,t)),time);
			Instance.tweens.Add(tween);
			return(tween);
		}

		/// <summary>
		/// Stops the tween without its callback.
		/// </summary>
		public static void RemoveTween(Tween tween)
		{
			Instance.tweens.Remove(tween);
		}

		void Update()
		{
			// A callback may add or remove tweens, so this walks a copy and skips the removed ones.
			foreach(Tween tween in tweens.ToArray())
			{
				if(tweens.Contains(tween) && tween.Advance(Time.unscaledDeltaTime))
				{
					tweens.Remove(tween);
					tween.Complete();
				}
			}
		}
	}
}
