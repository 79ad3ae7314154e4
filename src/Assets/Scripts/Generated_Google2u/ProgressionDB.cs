/*
 * Holds one progression sheet as serializable data. Each row keeps every goal, condition and
 * reward column as an unparsed string, and the database wraps all rows in one array so the whole
 * sheet serializes as a single object.
 */
using System;
using UnityEngine;

namespace Google2u {
[Serializable]
public class ProgressionSheetRow {
	public string ID;
	public string goal_timeLimit;
	public string goal_crashLimit;
	public string goal_items;
	public string goal_locations;
	public string cond_mnt;
	public string cond_trail;
	public string cond_mode;
	public string cond_bike;
	public string cond_tod;
	public string rwd_mnt;
	public string rwd_trail;
	public string rwd_mode;
	public string rwd_tod;
	public string rwd_vhl;
	public string rwd_vSk;
	public string rwd_rSk;
	public string rwd_achievement;

} // ProgressionSheetRow
[Serializable]
public class ProgressionSheetDatabase {
	public ProgressionSheetRow[] ProgressionSheetRow;

} // ProgressionSheetDatabase
} // Google2u
