/*
 * Plays the game's sounds by resource name, or by audio id turned into a name through a
 * GameAudioData table built on first use. Shared sounds go on one object kept across scene loads.
 * An idle source on it is reused, and a new one is added only when every source is busy, so
 * overlapping sounds don't cut each other off. A sound on a target uses that object's single
 * AudioSource, so it replaces whatever was playing there.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// Plays the game's sounds: one-shot and looping sounds on a shared sound object kept across
	/// scenes, and sounds on a given object. Clips load from their resource path.
	/// </summary>
	public static class TallenorAudio
	{
		static ITallenorAudioData m_AudioData;
		static GameObject m_SoundObject;
		static readonly List<AudioSource> m_Sources = new List<AudioSource>();

		static ITallenorAudioData AudioData
		{
			get
			{
				if (m_AudioData == null)
				{
					m_AudioData = new GameAudioData();
					m_AudioData.InitAudioDatas();
				}
				return m_AudioData;
			}
		}

		public static void PlaySound(TallenorAudioID audioId)
		{
			PlaySound(audioId, false);
		}

		public static void PlaySound(TallenorAudioID audioId, bool loop)
		{
			if (audioId == TallenorAudioID.None)
			{
				return;
			}
			PlaySound(AudioData.GetAudioName(audioId), loop);
		}

		public static void PlaySound(string audioName)
		{
			PlaySound(audioName, false);
		}

		public static void PlaySound(string audioName, bool loop)
		{
			if (m_SoundObject == null)
			{
				m_SoundObject = new GameObject("TallenorAudio");
				Object.DontDestroyOnLoad(m_SoundObject);
				// A destroyed sound object compares equal to null and its sources go with it, so
				// the list is emptied before the new object's sources are added.
				m_Sources.Clear();
			}
			// The first idle source is used: with three sources and only the second idle, the
			// second one plays.
			AudioSource source = m_Sources.Find(s => !s.isPlaying);
			if (source == null)
			{
				source = m_SoundObject.AddComponent<AudioSource>();
				m_Sources.Add(source);
			}
			Play(source, audioName, loop);
		}

		public static void StopSound()
		{
			// Stops only the shared sources; sounds played on targets keep playing.
			foreach (AudioSource source in m_Sources)
			{
				if (source != null)
				{
					source.Stop();
				}
			}
		}

		public static void PlayOnTarget(GameObject target, TallenorAudioID audioId, bool loop)
		{
			PlayOnTarget(target, AudioData.GetAudioName(audioId), loop);
		}

		public static void PlayOnTarget(GameObject target, string audioName, bool loop)
		{
			AudioSource source = target.GetComponent<AudioSource>();
			if (source == null)
			{
				source = target.AddComponent<AudioSource>();
			}
			Play(source, audioName, loop);
		}

		public static void StopOnTarget(GameObject target)
		{
			AudioSource source = target == null ? null : target.GetComponent<AudioSource>();
			if (source != null)
			{
				source.Stop();
			}
		}

		static void Play(AudioSource source, string audioName, bool loop)
		{
			source.clip = Resources.Load<AudioClip>(audioName);
			source.loop = loop;
			source.Play();
		}
	}
}
