// Stand-in for the Unity engine: the Animation component. The art is blank, so a clip only runs
// for the length the host gave its name (else it ends at the next step) and moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	// One layer: a single clip plays at a time, queued clips follow it in order.
	public class Animation : Behaviour
	{
		internal static readonly Dictionary<string, float> clipLengths = new Dictionary<string, float>();

		string playing;
		float time;
		readonly List<string> queued = new List<string>();

		public bool isPlaying { get { return playing != null; } }

		public bool IsPlaying(string name)
		{
			return playing == name;
		}

		// Plays the default clip, which comes with the art: none here, so nothing plays.
		public void Play()
		{
		}

		// Stops the others and clears the queue; a clip already playing goes on without rewinding.
		public void Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			queued.Clear();
			if(playing != animation)
			{
				Begin(animation);
			}
		}

		// The fade blends poses, which are not drawn, so a cross-fade plays at once.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		// PlayNow starts the clip from its beginning now; CompleteOthers waits for the playing
		// and earlier queued clips.
		public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
		{
			if(queue == QueueMode.PlayNow || playing == null)
			{
				Begin(animation);
			}
			else
			{
				queued.Add(animation);
			}
		}

		public void CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers)
		{
			PlayQueued(animation, queue);
		}

		public void Stop()
		{
			playing = null;
			queued.Clear();
		}

		void Begin(string animation)
		{
			playing = animation;
			time = 0f;
		}

		// Once per frame before Update: playing clips advance; one that has run its length ends
		// and the next queued clip starts.
		internal static void StepAll(float dt)
		{
			foreach(Animation a in Object.FindObjectsOfType(typeof(Animation)))
			{
				if(a.playing == null || !a.enabled)
				{
					continue;
				}
				a.time += dt;
				float length;
				if(!clipLengths.TryGetValue(a.playing, out length) || a.time >= length)
				{
					a.playing = null;
					if(a.queued.Count > 0)
					{
						a.Begin(a.queued[0]);
						a.queued.RemoveAt(0);
					}
				}
			}
		}
	}

	public static partial class EngineHost
	{
		// How long the clip of this name runs when played (seconds); float.PositiveInfinity keeps
		// a looping clip playing.
		public static void SetClipLength(string clipName, float seconds)
		{
			Animation.clipLengths[clipName] = seconds;
		}
	}
}
