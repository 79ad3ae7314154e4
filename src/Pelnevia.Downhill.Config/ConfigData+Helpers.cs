/*
 * Holds a trail's id and its prefixed name, keeps its enablement as amount bits plus side flags,
 * and builds zero-padded segment names from that name.
 */
using System;
using UnityEngine;

[Serializable]
public class Trail {
	[SerializeField] private int m_id;
	[SerializeField] private string m_name;
	private ItemEntry m_entry;

	public Trail(int id, string name, string prefix) {
		this.m_name = prefix + "_" + name;
		this.m_id = id;
	}

	public int Id {
		get { return m_id; }
	}

	public string Name {
		get { return m_name; }
	}

	public void SetFlags(bool enabled, Sides sides, int amount) {
		// Amount and Flags act as bitmasks: enabling ORs the given bits in, and disabling clears
		// only those bits and leaves the rest.
		if (enabled) {
			m_entry.Amount |= amount;
			m_entry.Flags |= sides;
		} else {
			m_entry.Amount &= ~amount;
			m_entry.Flags &= ~sides;
		}
	}

	public void SetEnabled(bool enabled) {
		if (enabled) {
			m_entry.Amount = 255;
			m_entry.Flags = Sides.Both;
		} else {
			m_entry.Amount = 0;
			m_entry.Flags = Sides.None;
		}
	}

	public bool IsActive(int amount, Sides sides) {
		// True only when at least one requested amount bit and at least one requested side bit are
		// both set; for example, Amount 5 checked against 4 passes.
		return (m_entry.Amount & amount) > 0 && (m_entry.Flags & sides) != 0;
	}

	public string BuildSegmentName (int subID) {
		return Name + "_" + subID.ToString("000");
	}

	public string[] GetSegmentNames(bool inc) {
		int m = Id - (inc ? 0:1);
		string[] ids = new string[m];
		for (int i = 0; i < m; i++) {
			ids[i] = BuildSegmentName(i);
		}
		return ids;
	}
}
