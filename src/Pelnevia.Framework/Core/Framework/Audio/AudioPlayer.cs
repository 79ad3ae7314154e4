using UnityEngine;

namespace Pelnevia.Framework.Audio
{
	// One-shot sounds: a temporary source plays one clip of the group (in 3D at a transform, else 2D).
	public static class AudioPlayer
	{
		public static void Play(AudioClipGroup group, float volume, Transform at = null, float scale = 1f)
		{
			AudioClip clip = group.GetRandomClip();
			if (clip == null)
				return;
			GameObject obj = new GameObject("OneShot_" + clip.name);
			if (at != null)
				obj.transform.position = at.position;
			AudioSource source = obj.AddComponent<AudioSource>();
			source.clip = clip;
			source.outputAudioMixerGroup = group.Output;
			source.spatialBlend = at != null ? 1f : 0f;
			source.volume = volume * scale;
			source.Play();
			Object.Destroy(obj, clip.length);
		}
	}
}
