/*
 * Plays music and sound effects through one instance that Awake stores, so the static calls work
 * only after that Awake. PauseMusic fades the volume to 0 with a tween and then pauses the music.
 * UnpauseMusic cancels any such fade and restores full volume.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Plays music and sound effects, found by name among the clips set on it.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		[Tooltip("Music and sound effect clips, played by name")]
		public AudioClip[] clips;
		[Tooltip("Source that plays the music")]
		public AudioSource musicSource;
		[Tooltip("Source that plays the sound effects")]
		public AudioSource sfxSource;

		static SoundManager instance;
		Tween fadeTween;

		void Awake()
		{
			instance=this;
		}

		static AudioClip FindClip(string name)
		{
			for(int i=0; i<instance.clips.Length; i++)
			{
				if(instance.clips[i].name==name) { return(instance.clips[i]); }
			}
			Debug.LogError("No sound clip named "+name);
			return(null);
		}

		public static void PlayMusic(string name)
		{
			// Unpausing first cancels a pending fade, so that fade cannot pause or mute the new
			// clip.
			UnpauseMusic();
			instance.musicSource.clip=FindClip(name);
			instance.musicSource.Play();
		}

		public static void PlaySfx(string name)
		{
			instance.sfxSource.PlayOneShot(FindClip(name));
		}

		/// <summary>
		/// Fades the music out, then pauses it.
		/// </summary>
		public static void PauseMusic(float fadeTime)
		{
			AudioSource music=instance.musicSource;
			// Removing the old fade stops it without its callback, so an earlier fade's Pause
			// cannot fire later.
			if(instance.fadeTween!=null) { SimpleTweener.RemoveTween(instance.fadeTween); }
			instance.fadeTween=SimpleTweener.AddTween<float>(()=>music.volume,v=>music.volume=v,0f,fadeTime)
				.OnCompleted(()=>music.Pause());
		}

		public static void UnpauseMusic()
		{
			if(instance.fadeTween!=null) { SimpleTweener.RemoveTween(instance.fadeTween); }
			instance.musicSource.volume=1f;
			instance.musicSource.UnPause();
		}
	}
}
