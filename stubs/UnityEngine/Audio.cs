// Stand-in for UnityEngine (Unity 4): AudioSource and AudioClip; nothing is heard, but play state and time follow game time.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		[NonSerialized] bool playing, paused;
		[NonSerialized] double start;
		[NonSerialized] float pausedAt;

		float Elapsed { get { return paused ? pausedAt : Mathf.Max(0f, (float)(Engine.time - start) * pitch); } }

		// Plays while it has a clip, until stopped or the clip's end (unless looping).
		public bool isPlaying { get { return playing && !paused && clip != null && (loop || Elapsed < clip.length); } }

		/// <summary>
		/// No setter here, unlike Unity's time, which seeks.
		/// </summary>
		public float time
		{
			get
			{
				if (!playing || clip == null) return 0f;
				float t = Elapsed;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
		}

		public void Play()
		{
			if (paused) start = Engine.time - pausedAt / (pitch != 0f ? pitch : 1f);
			else start = Engine.time;
			playing = true;
			paused = false;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			start = Engine.time + delay;
		}

		public void Stop() { playing = paused = false; }

		public void Pause()
		{
			if (!playing || paused) return;
			pausedAt = Elapsed;
			paused = true;
		}
	}
}
