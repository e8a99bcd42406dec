/*
 * Plays one looping track on an AudioSource, picking the clip from an enum, and fades by moving
 * the volume 0.02 per frame in coroutines. nowBgm_ records the current track so fades can skip or
 * take a shortcut. beforeVolume_ and isTempChange_ link the calls: BGMHalfDown ducks the volume
 * and remembers the old level, and the next Play restores it. SetVolume and a finished FadeIn also
 * overwrite beforeVolume_.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jallavik.Sound
{
	public class BGMManager : MonoBehaviour
	{
		[SerializeField] AudioSource audioSource_;
		[SerializeField] AudioClip bgm_title_;
		[SerializeField] AudioClip bgm_game_;

		[SerializeField] float nowVolume_;
		float beforeVolume_ = 1.0f;

		bool isTempChange_ = false;

		/// <summary>
		/// This starts as Title before anything plays, so a first FadeIn(Title) returns without
		/// playing anything.
		/// </summary>
		BgmConst nowBgm_ = BgmConst.Title;
		public enum BgmConst
		{
			None,
			Title,
			Game,
		};

		void Start()
		{
			audioSource_.loop = true;
		}

		public void Play(BgmConst bgmConst)
		{
			AudioClip playClip = null;

			switch (bgmConst)
			{
			// None leaves playClip null, so Play only undoes a pending duck and leaves current
			// playback as it is.
			case BgmConst.Title: playClip = bgm_title_; break;
			case BgmConst.Game: playClip = bgm_game_; break;
			}

			if (isTempChange_) {
				isTempChange_ = false;
				audioSource_.volume = GetBeforeValume ();
			}

			// If the same clip is already playing, Play returns without restarting it, after any
			// duck was undone above. A stopped source restarts even with the same clip.
			if( audioSource_.isPlaying )
			{
				if(audioSource_.clip == playClip )
				{
					return;
				}

				if(playClip != null )
				{
					nowBgm_ = bgmConst;
					audioSource_.clip = playClip;
					audioSource_.Play ();
				}
			}
			else
			{
				if(playClip != null )
				{
					nowBgm_ = bgmConst;
					audioSource_.clip = playClip;
					audioSource_.Play ();
				}
			}
		}

		public void SetLoop( bool isLoop )
		{
			audioSource_.loop = isLoop;
		}


		public void SetVolume( float vol )
		{
			// A volume set by the user ends a pending half-down, so the next Play keeps it.
			isTempChange_ = false;
			beforeVolume_ = audioSource_.volume;
			audioSource_.volume = vol;
			nowVolume_ = vol;
		}

		public float GetVolume()
		{
			return audioSource_.volume;
		}

		public float GetBeforeValume()
		{
			return beforeVolume_;
		}

		public void Stop()
		{
			audioSource_.Stop();
		}

		public void FadeOut( BgmConst nextBgm = BgmConst.None )
		{
			StartCoroutine( FadeOutCoroutine( nextBgm ) );
		}

		IEnumerator FadeOutCoroutine( BgmConst nextBgm )
		{
			// When the next track equals the current one, it calls Play with no fade, which does
			// not restart a track already playing.
			if (nextBgm == nowBgm_) 
			{
				Play (nextBgm);
				yield break;
			}
				
			var before = audioSource_.volume;

			float fadeValue = 0.02f;
			// AudioSource clamps volume to the range 0 to 1, so the loop reaches exactly 0. From
			// 1.0 that takes 50 frames.
			while (audioSource_.volume > 0) 
			{
				audioSource_.volume -= fadeValue;
				yield return null;
			}

			// Volume is restored before the next track starts, so it plays at the pre-fade level;
			// with no next track the music stops.
			audioSource_.volume = before;

			if (nextBgm != BgmConst.None) 
			{
				Play (nextBgm);
			}
			else
			{
				Stop ();
				nowBgm_ = BgmConst.None;
			}
		}

		public void FadeIn( BgmConst bgm, float volume )
		{
			if (bgm == nowBgm_) 
			{
				return;
			}

			// Starting silent lets the coroutine ramp up from zero to the target.
			audioSource_.volume = 0.0f;
			Play (bgm);

			StartCoroutine ( FadeInCoroutine( volume ) );
		}

		IEnumerator FadeInCoroutine( float volume )
		{
			float fadeValue = 0.02f;
			// From 0 to a target of 0.5 this takes about 25 frames. The volume is then set exactly
			// to the target, removing any overshoot from the 0.02 steps.
			while (audioSource_.volume < volume) 
			{
				audioSource_.volume += fadeValue;
				yield return null;
			}

			audioSource_.volume = volume;
			beforeVolume_ = volume;

			Debug.Log ("FadeInCoroutineEnd");
		}

		public void BGMHalfDown()
		{
			// Keeps the pre-duck volume so the next Play restores it; 0.4 of 1.0 gives 0.4. A
			// second call before that Play changes nothing.
			if (isTempChange_) return;
			isTempChange_ = true;

			beforeVolume_ = audioSource_.volume;
			audioSource_.volume = audioSource_.volume *  0.4f;
		
		}
	}
}
