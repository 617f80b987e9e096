// Stand-in for UnityEngine's audio (the engine is not here): there is no sound device, so a clip is
// silent and an AudioSource only keeps its settings and its play position on the real clock.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>A placeholder clip stands for a one-minute track, so code that waits for a track's end still paces.</summary>
		public float length { get { return 60f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		[NonSerialized] bool playing;
		[NonSerialized] float startedAt, pausedAt;

		/// <summary>Seconds played into the clip (wrapping when it loops, stopping at its end).</summary>
		public float time
		{
			get
			{
				if (!playing || clip == null) return pausedAt;
				float t = Time.time - startedAt;
				return loop ? t % clip.length : Mathf.Min(t, clip.length);
			}
		}

		public void Play() { playing = true; startedAt = Time.time; }

		public void Pause() { pausedAt = time; playing = false; }

		public void UnPause()
		{
			if (playing) return;
			playing = true;
			startedAt = Time.time - pausedAt;
		}

		/// <summary>A one-shot sound overlaps whatever is playing and leaves the source's own clip alone.</summary>
		public void PlayOneShot(AudioClip sound, float volumeScale) { }
	}
}
