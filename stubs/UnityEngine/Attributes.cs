// Stand-in for UnityEngine's inspector and serialization attributes (Unity is not on these machines).
// They carry what the editor would read; the stand-in's serializer reads SerializeField.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class PropertyAttribute : Attribute { }

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	/// <summary>
	/// Both constructors drop their line counts in this stub; Unity's TextAreaAttribute keeps them
	/// as minLines and maxLines.
	/// </summary>
	public sealed class TextAreaAttribute : PropertyAttribute
	{
		public TextAreaAttribute() { }
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	public sealed class SpaceAttribute : PropertyAttribute
	{
		/// <summary>
		/// The height argument is ignored here; Unity's SpaceAttribute keeps it in a height field.
		/// </summary>
		public SpaceAttribute() { }
		public SpaceAttribute(float height) { }
	}

	/// <summary>
	/// Both constructors drop showAlpha and hdr in this stub, where Unity's ColorUsageAttribute
	/// keeps them.
	/// </summary>
	public sealed class ColorUsageAttribute : PropertyAttribute
	{
		public ColorUsageAttribute(bool showAlpha) { }
		public ColorUsageAttribute(bool showAlpha, bool hdr) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PreferBinarySerialization : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public string oldName { get; }
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
	}
}
