using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the clips of Resources/Sounds through one AudioSource.
/// </summary>
public class SoundManager
{
	private static SoundManager instance;

	private AudioSource m_source;
	private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

	public static SoundManager GetInstance()
	{
		if (instance == null)
		{
			instance = new SoundManager();
		}
		return instance;
	}

	public void PlaySound(string name)
	{
		PlaySound(name, false);
	}

	public void PlaySound(string name, bool loop)
	{
		// The source goes with the screen that made it, so another is made for the next screen.
		if (m_source == null)
		{
			m_source = new GameObject("Sound").AddComponent<AudioSource>();
		}
		if (!m_clips.ContainsKey(name))
		{
			m_clips[name] = Resources.Load<AudioClip>("Sounds/" + name);
		}
		m_source.clip = m_clips[name];
		m_source.loop = loop;
		m_source.Play();
	}
}
