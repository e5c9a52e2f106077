// Part of the stand-in for Unity: audio (clips and sources that remember what they played).
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		float vol = 1;
		public AudioClip clip { get; set; }
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		// Not Unity's: the clip of the last PlayOneShot, for the host to read.
		public AudioClip lastOneShot { get; private set; }

		public void Play() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastOneShot = clip;
	}
}
