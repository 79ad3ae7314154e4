// Stand-in for PostProcessing v2's PostProcessVolume and PostProcessProfile (PostProcessing is not on these machines): a volume keeps its profile, priority, weight and blend settings; a profile holds its effect settings.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
	public sealed class PostProcessVolume : MonoBehaviour
	{
		[SerializeField] public PostProcessProfile sharedProfile;
		public bool isGlobal;
		public float blendDistance;
		public float weight = 1f;
		public float priority;
	}

	public sealed class PostProcessProfile : ScriptableObject
	{
		[SerializeField] public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
		{
			foreach (PostProcessEffectSettings setting in settings)
				if (setting is T found)
				{
					outSetting = found;
					return true;
				}
			outSetting = null;
			return false;
		}
	}
}
