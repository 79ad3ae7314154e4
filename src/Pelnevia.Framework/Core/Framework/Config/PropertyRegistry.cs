/*
 * Builds a settings menu model from UserSettings by reflection. Each property whose type carries a
 * CategoryAttribute becomes a group. Each property of that type with a ControlAttribute for the
 * current platform becomes an entry bound to the group's part instance. Entries then read and
 * write values directly on that instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelnevia.Platforms;

public class PropertyRegistry {
	private UserSettings m_settings;

	public PropertyRegistry(UserSettings settings) {
		m_settings = settings;
		CollectGroups();
	}

	public List<PropertyGroup> Groups { get; private set; }

	private void CollectGroups() {
		Groups = new List<PropertyGroup>(8);
		PropertyInfo[] props = typeof(UserSettings).GetProperties(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < props.Length; i++) {
			object[] attributes = props[i].PropertyType.GetCustomAttributes(typeof(CategoryAttribute), false);
			// Only a type with exactly one non-inherited CategoryAttribute forms a group, and
			// groups keep reflection order rather than being sorted by Order.
			if (attributes.Length == 1) {
				PropertyGroup group = new PropertyGroup(props[i], (CategoryAttribute)attributes[0]);
				CollectEntries(ref group);
				Groups.Add(group);
			}
		}
	}

	private void CollectEntries(ref PropertyGroup group) {
		PropertyInfo[] props = group.GroupType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < props.Length; i++) {
			// A property with several matching ControlAttributes gets one entry per attribute.
			foreach (ControlAttribute control in props[i].GetCustomAttributes(typeof(ControlAttribute), false)) {
				if (!PlatformInfo.IsCurrentPlatform(control.Platform)) {
					continue;
				}
				PropertyEntry entry = new PropertyEntry(props[i], control, group.GetOwner(m_settings));
				group.Entries.Add(entry);
			}
		}
	}

	public struct PropertyGroup {
		public List<PropertyEntry> Entries;

		public PropertyGroup(PropertyInfo property, CategoryAttribute category) : this() {
			Property = property;
			Name = category.Label;
			Order = category.Order;
			Entries = new List<PropertyEntry>(8);
		}

		public string Name { get; private set; }

		public int Order { get; private set; }

		private PropertyInfo Property { get; set; }

		public Type GroupType {
			get { return Property.PropertyType; }
		}

		/// <summary>
		/// Reads the part from the given settings object; the cast fails for a property whose value
		/// is not a RecordPart.
		/// </summary>
		public SaveRecord.RecordPart GetOwner(object settings) {
			return (SaveRecord.RecordPart)Property.GetValue(settings, null);
		}

		public override string ToString() {
			return GroupType.Name + " (" + Entries.Count + ")";
		}
	}

	public struct PropertyEntry {
		private PropertyInfo m_property;
		private ControlAttribute m_control;
		private Type m_type;
		private SaveRecord.RecordPart m_target;

		public PropertyEntry(PropertyInfo property, ControlAttribute control, SaveRecord.RecordPart target) {
			m_property = property;
			m_type = m_property.PropertyType;
			m_control = control;
			m_target = target;
			// Sets the part's IsEnabled to the control's default, so when several entries share
			// one part, the last entry built wins.
			target.IsEnabled = control.DefaultState;
		}

		public string Name {
			get { return m_control.Label; }
		}

		public int Order {
			get { return m_control.Order; }
		}

		public RaceState2 Kind {
			get { return m_control.Kind; }
		}

		/// <summary>
		/// These direct casts throw InvalidCastException when the control is a different attribute
		/// type, so callers need to know the control's type first.
		/// </summary>
		public ToggleAttribute AsToggle {
			get { return (ToggleAttribute)m_control; }
		}

		public DropdownAttribute AsDropdown {
			get { return (DropdownAttribute)m_control; }
		}

		public SliderAttribute AsSlider {
			get { return (SliderAttribute)m_control; }
		}

		public HintAttribute AsHint {
			get { return (HintAttribute)m_control; }
		}

		public T GetValue<T>() {
			// This is an unboxing cast, so T must match the property type exactly; for example,
			// GetValue<long> on an int property throws.
			return (T)m_property.GetValue(m_target);
		}

		public void SetValue<T>(T value) {
			m_property.SetValue(m_target, value);
		}

		public override string ToString() {
			return m_property.Name + " (" + Kind.ToString() + " / " + m_type.Name + ")";
		}
	}
}
