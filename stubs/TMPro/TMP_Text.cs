// Stand-in for TextMesh Pro's text components (TextMesh Pro is not on these machines): they hold the text and sprite asset set; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected TMP_SpriteAsset m_spriteAsset;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public TMP_SpriteAsset spriteAsset
		{
			get { return m_spriteAsset; }
			set { m_spriteAsset = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public class TMP_SpriteAsset : ScriptableObject
	{
	}
}
