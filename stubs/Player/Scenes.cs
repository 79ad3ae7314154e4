// Stand-in for the Unity scenes the game loads (scene files are not part of the project): the boot scene, the menu
// backdrop and one plain route scene per trail of the game's mountain data, built from the project's own components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	const float Slope = 0.15f, Length = 240f;

	public static void Register()
	{
		SceneManager.RegisterScene("Boot", () => new GameObject("GameBootstrap").AddComponent<GameBootstrap>());
		SceneManager.RegisterScene("MenuScene", BuildMenu);
		foreach (Mountain mountain in GameConfig.ActiveConfig.includedMountains)
			for (int i = 0; i < mountain.TrailCount; i++)
			{
				Trail trail = mountain.GetTrail(i);
				SceneManager.RegisterScene(trail.Name, () => BuildRoute(trail.Name, trail.Id));
			}
	}

	// Where the rider stands, its lighting, and one camera spot per place the menus animate to.
	static void BuildMenu()
	{
		new GameObject("PlayerPosition");
		new GameObject("Lighting").AddComponent<EnvironmentLighting>();
		CameraPositionTable table = new GameObject("CameraPositions").AddComponent<CameraPositionTable>();
		IList spots = (IList)Field(table, "m_cameraPositions").GetValue(table);
		Type spotType = spots.GetType().GetGenericArguments()[0];
		foreach (AnimationTarget target in new[] { AnimationTarget.POS_C, AnimationTarget.Visible, AnimationTarget.GameMenu, AnimationTarget.RouteSelection, AnimationTarget.Route, AnimationTarget.BikeSelection })
		{
			Transform spot = new GameObject(target.ToString()).transform;
			spot.SetParent(table.transform);
			spot.position = new Vector3((int)target * 2f, 1.5f, -4f - (int)target);
			spot.LookAt(Vector3.up);
			object entry = Activator.CreateInstance(spotType);
			spotType.GetField("transform").SetValue(entry, spot);
			spotType.GetField("position").SetValue(entry, target);
			spotType.GetField("focusDistance").SetValue(entry, 4f);
			spots.Add(entry);
		}
	}

	static float Height(float z)
	{
		return -z * Slope;
	}

	// A slope running +Z: ground boxes, a lower shelf beside it (the drop), a kill zone on the other side,
	// and the route's checkpoints: as many spawn checkpoints as the trail's id counts (start, sections, finish), and a waypoint.
	static void BuildRoute(string name, int spawnCount)
	{
		float angle = Mathf.Atan(Slope) * Mathf.Rad2Deg;
		Box("Ground", new Vector3(0f, Height(Length / 2f) - 0.5f, Length / 2f), new Vector3(8f, 1f, Length * 1.1f), angle, false);
		Box("Drop", new Vector3(14f, Height(Length / 2f) - 12.5f, Length / 2f), new Vector3(12f, 1f, Length * 1.1f), angle, false);
		Box("KillZone", new Vector3(-9f, Height(Length / 2f), Length / 2f), new Vector3(12f, 20f, Length * 1.1f), angle, true).AddComponent<KillZone>();

		GameObject routeObject = new GameObject(name);
		routeObject.SetActive(false);
		TrackRoute route = routeObject.AddComponent<TrackRoute>();
		Set(route, "m_trackRouteID", name);
		Set(route, "m_lightSettingsDay", new GameObject("Day").AddComponent<EnvironmentLighting>());
		Set(route, "m_lightSettingsNight", new GameObject("Night").AddComponent<EnvironmentLighting>());
		float spacing = (Length - 15f) / (spawnCount - 1);
		List<Checkpoint> sections = new List<Checkpoint> { Checkpoint(route, "Start", 5f, true), Checkpoint(route, "Waypoint", 5f + spacing / 2f, false) };
		for (int i = 1; i < spawnCount; i++)
			sections.Add(Checkpoint(route, i < spawnCount - 1 ? "Section" + i : "Finish", 5f + spacing * i, true));
		route.sections = sections.ToArray();
		routeObject.SetActive(true);
		Obstacle(new Vector3(1.5f, 0f, 55f), angle);
	}

	// A rock beside the riding line (a solid GroundedDeathTrigger, part of the ground): steered into, it crashes the bike.
	static void Obstacle(Vector3 at, float angle)
	{
		Box("Rock", new Vector3(at.x, Height(at.z) + 0.4f, at.z), new Vector3(1.5f, 0.8f, 4f), angle, false).AddComponent<GroundedDeathTrigger>();
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, float angle, bool trigger)
	{
		GameObject box = new GameObject(name);
		box.layer = trigger ? 0 : LayerMask.NameToLayer(LayerNames.GroundLayerName);
		box.transform.position = position;
		box.transform.rotation = Quaternion.Euler(angle, 0f, 0f);
		BoxCollider collider = box.AddComponent<BoxCollider>();
		collider.size = size;
		collider.isTrigger = trigger;
		return box;
	}

	// Built inactive so that Checkpoint.Awake finds its label child and its fields set.
	static Checkpoint Checkpoint(TrackRoute route, string name, float z, bool spawn)
	{
		GameObject gate = Box(name, new Vector3(0f, Height(z) + 1.5f, z), new Vector3(8f, 3f, 1f), 0f, true);
		gate.SetActive(false);
		gate.transform.SetParent(route.transform);
		GameObject label = new GameObject("Label");
		label.transform.SetParent(gate.transform, false);
		label.AddComponent<TextMeshPro>();
		if (spawn)
		{
			if (name == "Finish")
				label.AddComponent<RankLabel>();
			else
				label.AddComponent<BestTimeLabel>();
		}
		Checkpoint checkpoint = gate.AddComponent<Checkpoint>();
		Set(checkpoint, "m_hasSpawnPoint", spawn);
		checkpoint.Route = route;
		gate.SetActive(true);
		return checkpoint;
	}

	static FieldInfo Field(object target, string name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
			if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo field)
				return field;
		throw new MissingFieldException(target.GetType().Name, name);
	}

	// What Unity's scene file would have set in a serialized field.
	static void Set(object target, string name, object value)
	{
		Field(target, name).SetValue(target, value);
	}
}
