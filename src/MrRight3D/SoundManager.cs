/*
 * Plays music, one-shot effects and a looping effect on three separate audio sources, taking clips
 * from lists indexed by the MusicType or SoundType value. The sound and music switches live in
 * GameManager's player data, and setting either one notifies its subscribed callback; switching
 * music off also stops the current track. PauseSound pauses the global AudioListener, which the
 * music source ignores because PlayMusic sets ignoreListenerPause.
 */
using UnityEngine;
using System.Collections.Generic;
using FensaTra;

namespace MrRight3D
{
	public class SoundManager : Singleton<SoundManager>
	{
		public delegate void SoundManagerCallback (bool enable);
		
		public bool isSoundEnable {
			get 
			{
				return GameManager.Instance.playerData.isSoundEnable;
			}
			set 
			{
				GameManager.Instance.playerData.isSoundEnable = value;
				if (soundEnableChangedCallback != null)
					soundEnableChangedCallback (value);
			}
		}
		
		public bool isMusicEnable {
			get
			{
				return GameManager.Instance.playerData.isMusicEnable;
			}
			set 
			{
				GameManager.Instance.playerData.isMusicEnable = value;
				if (!value)
				{
					StopMusic();
				}
				if (musicEnableChangedCallback != null)
					musicEnableChangedCallback (value);
			}
		}
		
		public AudioSource musicAudioSource;
		public AudioSource soundAudioSource;
		public AudioSource loopAudioSource;

		[HideInInspector]
		public SoundManagerCallback soundEnableChangedCallback;
		
		[HideInInspector]
		public SoundManagerCallback musicEnableChangedCallback;

		[HideInInspector]
		public List<AudioClip> musicList = new List<AudioClip> ();

		[HideInInspector]
		public List<AudioClip> soundList = new List<AudioClip> ();
		
		public void PlayMusic (MusicType music, bool loop = true)
		{
			if (isMusicEnable) 
			{
				// The enum's integer value is the list index, so the list order must match the
				// enum; values at or past Count play nothing.
				int index = (int)music;
				if (index < musicList.Count)
				{
					AudioClip clip = musicList[index];
					
					// A clip that is already assigned is left alone, so a playing track does not
					// restart; the loop flag is applied only on a clip change.
					if (clip != musicAudioSource.clip) 
					{
						musicAudioSource.clip = clip;
						musicAudioSource.loop = loop;
						musicAudioSource.ignoreListenerPause = true;
					}
					if (!musicAudioSource.isPlaying)
						musicAudioSource.Play ();
				}
			}
		}
		
		public void StopMusic () {
			if (musicAudioSource != null && musicAudioSource.isPlaying) {
				musicAudioSource.Stop ();
			}
		}

		public void PauseMusic ()
		{
			if (musicAudioSource != null)
				musicAudioSource.Pause ();
		}
		
		public void ResumeMusic ()
		{
			if (musicAudioSource != null)
				musicAudioSource.UnPause ();
		}
		
		public void PlayLoopSound (SoundType sound)
		{
			// Plays regardless of isSoundEnable, unlike PlaySound.
			int index = (int)sound;
			if (index < soundList.Count)
			{
				AudioClip clip = soundList [index];

				if (clip != loopAudioSource.clip) 
				{
					loopAudioSource.clip = clip;
					loopAudioSource.loop = true;
				}
				if (!loopAudioSource.isPlaying)
					loopAudioSource.Play ();
			}
		
		}
		
		public void StopLoopSound ()
		{
			if (loopAudioSource != null && loopAudioSource.isPlaying)
				loopAudioSource.Stop ();
		}
		
		public void PlaySound (SoundType sound)
		{
			if (isSoundEnable) 
			{
				int index = (int)sound;
				
				if (index < soundList.Count && soundList [index] != null)
					soundAudioSource.PlayOneShot (soundList [index]);
			}
		}
		
		public void PauseSound ()
		{
			AudioListener.pause = true;
		}
		
		public void ResumeSound ()
		{
			AudioListener.pause = false;
		}

		public AudioClip GetAudioClip (SoundType sound)
		{
			return soundList [(int)sound];
		}
	}
}
