// Stand-in for the Unity engine: audio sources and clips. A source keeps its state and its play
// position (which runs with Time.time while it plays) and sounds nothing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float pitch = 1f;

		float position;
		float startedAt;

		public bool isPlaying { get; private set; }

		// The play position in seconds; kept by Pause, set back to 0 by Stop.
		public float time
		{
			get { return isPlaying ? position + Time.time - startedAt : position; }
		}

		// Restarts a playing clip; resumes a paused one where it was.
		public void Play()
		{
			if(isPlaying)
			{
				position = 0f;
			}
			startedAt = Time.time;
			isPlaying = true;
		}

		public void Pause()
		{
			position = time;
			isPlaying = false;
		}

		public void Stop()
		{
			position = 0f;
			isPlaying = false;
		}

		// A one-shot sound does not change the source's state.
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
