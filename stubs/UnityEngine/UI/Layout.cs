// Stand-in for UnityEngine.UI's VerticalLayoutGroup and LayoutRebuilder (Unity UI is not on these machines): the layout calls are accepted; child rects keep the positions and sizes set, nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : UIBehaviour
	{
		/// <summary>
		/// Unity positions the children here; this stub moves nothing.
		/// </summary>
		public void SetLayoutVertical()
		{
		}
	}

	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
