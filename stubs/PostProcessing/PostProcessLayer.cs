// Stand-in for PostProcessing v2's PostProcessLayer and PostProcessManager (PostProcessing is not on these machines): the camera's layer keeps its settings; the manager lists the volumes a layer sees.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
	public sealed class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing
		{
			None = 0,
			FastApproximateAntialiasing = 1,
			SubpixelMorphologicalAntialiasing = 2,
			TemporalAntialiasing = 3
		}

		public LayerMask volumeLayer;
		public Antialiasing antialiasingMode;
	}

	public sealed class PostProcessManager
	{
		static PostProcessManager s_Instance;

		public static PostProcessManager instance
		{
			get { return s_Instance ?? (s_Instance = new PostProcessManager()); }
		}

		// The volumes on active objects whose layer is in the layer's volumeLayer mask, lowest priority first.
		public void GetActiveVolumes(PostProcessLayer layer, List<PostProcessVolume> results, bool skipDisabled = true, bool skipZeroWeight = true)
		{
			results.AddRange(Object.FindObjectsOfType<PostProcessVolume>()
				.Where(v => (layer.volumeLayer & (1 << v.gameObject.layer)) != 0 && v.sharedProfile != null && (!skipDisabled || v.enabled) && (!skipZeroWeight || v.weight > 0f))
				.OrderBy(v => v.priority));
		}
	}
}
