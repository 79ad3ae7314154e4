// Stand-in for the Unity scenes the game loads (scene files are not part of the project): the boot scene, the menu
// backdrop and one plain route scene per trail of the game's mountain data, built from the project's own components;
// and, in the boot scene, a readout of what a player would see of the world, among the debug values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Cameras.Modifier;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Environment.Animals.Flocking.Behaviour;
using Pelnevia.Downhill.Environment.Animals.Flocking.Boids;
using Pelnevia.Downhill.Environment.Animals.Flocking.Movement;
using Pelnevia.Downhill.Environment.Weather;
using Pelnevia.Downhill.TerrainSystem.Data;
using Pelnevia.Downhill.TerrainSystem.Runtime;
using Pelnevia.Downhill.Tracks.Grounds;
using Pelnevia.Framework.Audio;
using Pelnevia.Framework.Graphics;
using Pelnevia.Framework.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	const float Slope = 0.15f, Length = 240f;

	public static void Register()
	{
		SceneManager.RegisterScene("Boot", () =>
		{
			new GameObject("GameBootstrap").AddComponent<GameBootstrap>();
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("WorldReadout").AddComponent<WorldReadout>());
		});
		SceneManager.RegisterScene("MenuScene", BuildMenu);
		foreach (Mountain mountain in GameConfig.ActiveConfig.includedMountains)
			for (int i = 0; i < mountain.TrailCount; i++)
			{
				Trail trail = mountain.GetTrail(i);
				SceneManager.RegisterScene(trail.Name, () =>
				{
					BuildRoute(trail.Name, trail.Id);
					BuildEnvironment();
				});
			}
	}

	// Where the rider stands, its lighting, and one camera spot per place the menus animate to.
	static void BuildMenu()
	{
		new GameObject("PlayerPosition");
		new GameObject("MenuLighting").AddComponent<EnvironmentLighting>();
		CameraPositionTable table = new GameObject("CameraPositions").AddComponent<CameraPositionTable>();
		IList spots = (IList)Field(table, "m_cameraPositions").GetValue(table);
		Type spotType = spots.GetType().GetGenericArguments()[0];
		foreach (AnimationTarget target in new[] { AnimationTarget.POS_C, AnimationTarget.Visible, AnimationTarget.GameMenu, AnimationTarget.RouteSelection, AnimationTarget.Route, AnimationTarget.BikeSelection, AnimationTarget.MoveLeft, AnimationTarget.MoveRight })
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

	// A slope running +Z, with as long a run-out past the finish: ground boxes, a lower shelf beside it (the drop), a kill zone on the other side,
	// and the route's checkpoints: as many spawn checkpoints as the trail's id counts (start, sections, finish), and a waypoint.
	static void BuildRoute(string name, int spawnCount)
	{
		float angle = Mathf.Atan(Slope) * Mathf.Rad2Deg;
		Box("Ground", new Vector3(0f, Height(Length) - 0.5f, Length), new Vector3(8f, 1f, Length * 2.1f), angle, false);
		Box("Drop", new Vector3(14f, Height(Length) - 12.5f, Length), new Vector3(12f, 1f, Length * 2.1f), angle, false);
		Box("KillZone", new Vector3(-9f, Height(Length), Length), new Vector3(12f, 20f, Length * 2.1f), angle, true).AddComponent<KillZone>();

		GameObject routeObject = new GameObject(name);
		routeObject.SetActive(false);
		TrackRoute route = routeObject.AddComponent<TrackRoute>();
		Set(route, "m_trackRouteID", name);
		Set(route, "m_lightSettingsDay", new GameObject("Day").AddComponent<EnvironmentLighting>());
		// The night: a dark blue ambient, a dim sky (its sun) and a close dark fog; the day keeps the defaults.
		EnvironmentLighting night = new GameObject("Night").AddComponent<EnvironmentLighting>();
		Set(night, "m_ambientSkyColor", new Color(0.08f, 0.1f, 0.2f));
		Set(night, "m_ambientEquatorColor", new Color(0.03f, 0.04f, 0.08f));
		Set(night, "m_ambientGroundColor", new Color(0.01f, 0.01f, 0.02f));
		Set(night, "m_skyboxExposure", 0.3f);
		Set(night, "m_fogColor", new Color(0.04f, 0.05f, 0.09f));
		Set(night, "m_fogEnd", 120f);
		Set(route, "m_lightSettingsNight", night);
		float spacing = (Length - 15f) / (spawnCount - 1);
		List<Checkpoint> sections = new List<Checkpoint> { Checkpoint(route, "Start", 5f, true), Checkpoint(route, "Waypoint", 5f + spacing / 2f, false) };
		for (int i = 1; i < spawnCount; i++)
			sections.Add(Checkpoint(route, i < spawnCount - 1 ? "Section" + i : "Finish", 5f + spacing * i, true));
		route.sections = sections.ToArray();
		routeObject.SetActive(true);
		Obstacle(new Vector3(1.5f, 0f, 55f), angle);
		Props(angle);
	}

	// Along the riding line: a bush that rustles when ridden through (a ParticleShakeTrigger on the obstacle layer, with a
	// vegetation renderer), a camera volume that draws the play camera in close, and three birds sitting by the track.
	static void Props(float angle)
	{
		GameObject bush = Box("Bush", new Vector3(-0.5f, Height(30f) + 0.5f, 30f), new Vector3(1.5f, 1f, 1.5f), angle, false);
		bush.SetActive(false);
		bush.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Nature/Vegetation"));
		ParticleShakeTrigger shake = bush.AddComponent<ParticleShakeTrigger>();
		Set(shake, "m_isPartOfGround", false);
		Set(shake, "m_shakeOnCrash", true);
		Set(shake, "m_impactAudioGroup", Sound("BushRustle", "Audio/Environment/"));
		bush.SetActive(true);

		GameObject volume = new GameObject("CameraVolume");
		volume.transform.position = new Vector3(0f, Height(140f), 140f);
		volume.AddComponent<SphereCollider>().radius = 15f;
		Set(volume.AddComponent<CameraModifierVolume>(), "m_parameters", new CameraModifierParameters { absolute = true, distanceMin = 3f, distanceMax = 4f, pitchMin = 5f, pitchMax = 10f, verticalShiftMin = -0.15f, verticalShiftMax = 0.15f });

		GameObject bird = new GameObject("Bird");
		bird.SetActive(false);
		BirdController controller = bird.AddComponent<BirdController>();
		foreach (string pose in new[] { "m_sittingBird", "m_flyingBird" })
		{
			GameObject model = new GameObject(pose.Substring(2));
			model.transform.SetParent(bird.transform);
			model.AddComponent<Animator>();
			Set(controller, pose, model);
		}
		Set(controller, "m_maxFlyVelocity", VarianceValue.Constant(8f));
		Set(controller, "m_maxFlyTurnSpeed", VarianceValue.Constant(180f));
		Set(controller, "m_minIdleWaitTime", 2f);
		Set(controller, "m_maxIdleWaitTime", 5f);
		FlockBehaviour behaviour = ScriptableObject.CreateInstance<FlockBehaviour>();
		BaseBehaviour toTarget = ScriptableObject.CreateInstance<BehaviourGoToFlockTarget>();
		Set(toTarget, "m_influence", 1f);
		Set(behaviour, "m_behaviours", new List<BaseBehaviour> { toTarget });

		// The birds sit at the idle node (id 1) until ridden past, then fly over the two travel nodes and come back.
		GameObject flockObject = new GameObject("Flock");
		flockObject.SetActive(false);
		flockObject.transform.position = new Vector3(3f, Height(90f) + 1f, 90f);
		FlockController flock = flockObject.AddComponent<FlockController>();
		Set(flock, "m_flockBehaviour", behaviour);
		Set(flock, "m_boidPrefabs", new BoidCollection { m_boidTypes = new List<BoidGroup> { new BoidGroup { m_prefab = bird, m_count = 3 } } });
		Set(flock, "m_startPositionBehaviour", StartPositionMode.StartNode);
		Set(flock, "m_startNodeID", 1);
		Set(flock, "m_minIdleNodeDuration", 600f);
		Set(flock, "m_maxIdleNodeDuration", 600f);
		Set(flock, "m_triggerSound", Sound("BirdsTakeOff", "Audio/Environment/"));
		IdleNode idle = Node<IdleNode>(1, flockObject.transform.position, 2, 3);
		Set(idle, "m_spots", new List<Vector3> { new Vector3(2.5f, Height(89f) + 1f, 89f), new Vector3(3f, Height(90f) + 1f, 90f), new Vector3(3.5f, Height(91f) + 1f, 91f) });
		Set(flock, "m_idleNodes", new List<IdleNode> { idle });
		Set(flock, "m_travelNodes", new List<TravelNode> { Node<TravelNode>(2, new Vector3(12f, Height(100f) + 15f, 100f), 3, 1), Node<TravelNode>(3, new Vector3(-12f, Height(130f) + 20f, 130f), 1, 2) });
		flockObject.SetActive(true);
	}

	static T Node<T>(int id, Vector3 position, params int[] connected) where T : BaseNode, new()
	{
		T node = new T();
		Set(node, "m_ID", id);
		Set(node, "m_position", position);
		Set(node, "m_connectedNodeIDs", new List<int>(connected));
		return node;
	}

	// A rock beside the riding line (a solid GroundedDeathTrigger, part of the ground): steered into, it crashes the bike.
	static void Obstacle(Vector3 at, float angle)
	{
		Box("Rock", new Vector3(at.x, Height(at.z) + 0.4f, at.z), new Vector3(1.5f, 0.8f, 4f), angle, false).AddComponent<GroundedDeathTrigger>();
	}

	// The route's terrain, weather and sun: two columns of chunks along the track, grass banks 0.5 m above a dirt
	// trail that one path carves down to 0.5 m above the ground slope (a cliff down past the drop on the right),
	// a wind area, and a directional sun casting scrolling cloud shadows.
	static void BuildEnvironment()
	{
		SceneTerrainData data = ScriptableObject.CreateInstance<SceneTerrainData>();
		data.m_groundTypes = new List<Ground> { Ground("Grass", 0.9f, 0.2f, new Color(0.3f, 0.5f, 0.2f)), Ground("Dirt", 0.7f, 1f, new Color(0.5f, 0.35f, 0.2f)) };
		data.m_chunks = new List<ChunkData>();
		for (int x = 63; x <= 64; x++)
			for (int z = 64; z < 64 + Mathf.CeilToInt(Length / 32f); z++)
				data.m_chunks.Add(Chunk(x, z));
		PathData path = ScriptableObject.CreateInstance<PathData>();
		path.Initialize();
		path.m_spline = new Spline(null);
		Vector3 start = new Vector3(0f, Height(-10f) + 0.5f, -10f), end = new Vector3(0f, Height(Length + 10f) + 0.5f, Length + 10f);
		path.m_spline.SetPoint(0, start, end - start, Space.Self);
		path.m_spline.SetPoint(1, end, end - start, Space.Self);
		PathPointParameter trail = new PathPointParameter { distanceL = 3f, distanceR = 3f, fadeDistanceL = 3f, fadeDistanceR = 3f, blendTerrain = 1f, blendGround = 1f, groundID = 1 };
		path.m_parameter = new List<PathPointParameter> { trail, trail };
		data.m_paths = new List<PathData> { path };
		ScriptableObject.CreateInstance<SceneTerrainInstance>();
		new GameObject("Terrain").AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Terrain/Chunk"));

		Set(new GameObject("Wind").AddComponent<WindArea>(), "Parameters", new WindParameter { windStrength = 2f, windDirection = 90f, windVariationAmplitude = 0.5f, windVariationFrequency = 1f });
		GameObject sun = new GameObject("Sun");
		sun.transform.rotation = Quaternion.Euler(50f, 30f, 0f);
		sun.AddComponent<Light>().type = LightType.Directional;
		CloudShadow clouds = sun.AddComponent<CloudShadow>();
		Set(clouds, "m_cloudTexture", new Texture2D(64, 64, TextureFormat.RGBA32, false, false));
		Set(clouds, "m_cloudSpeed", new Vector2(1.3f, 0.7f));
	}

	// What a player would see of the world, among the debug values that show prints: the terrain chunks built and
	// shown, the ground under the bike's front wheel, its wheels' dust, the cloud shadow, the depth of field, the wind,
	// the play camera and its shake (and the last shake's peak), the camera volume's blend, the flock's birds, the lighting
	// applied, where the menu camera is (at which spot of the menu scene).
	class WorldReadout : MonoBehaviour
	{
		float m_lastShake, m_lastShakeTime;

		void LateUpdate()
		{
			if (GameObject.Find("Terrain") is GameObject terrain && UnityEngine.Object.FindObjectOfType<SceneTerrainData>() is SceneTerrainData data)
			{
				string chunks = "";
				foreach (Transform chunk in terrain.transform)
					if (chunk.name.StartsWith("chunk_"))
						chunks += " " + chunk.name.Substring(6) + (chunk.gameObject.activeSelf ? "" : "(hidden)");
				DebuggingOutput.AddOutput("terrain", "Terrain: " + data.m_chunks.Count + " chunks, built:" + chunks);
			}
			else
				DebuggingOutput.AddOutput("terrain", "Terrain: none");
			if (UnityEngine.Object.FindObjectOfType<VehicleController>() is VehicleController bike)
			{
				RaycastHit hit = (RaycastHit)Field(bike, "frontHit").GetValue(bike);
				string dust = "";
				foreach (WheelParticleEmitter emitter in bike.GetComponentsInChildren<WheelParticleEmitter>())
					dust += " " + emitter.transform.parent.name + " " + emitter.GetComponent<ParticleSystem>().emission.rateOverDistanceMultiplier.ToString("0.00");
				DebuggingOutput.AddOutput("wheels", "Front wheel on " + (hit.collider ? hit.collider.name : "nothing") + " at " + hit.point.y.ToString("0.00") + ", dust rate:" + dust);
			}
			if (UnityEngine.Object.FindObjectOfType<CloudShadow>() is CloudShadow clouds)
				DebuggingOutput.AddOutput("clouds", "Cloud shadow at " + clouds.transform.position.ToString("0.000"));
			if (UnityEngine.Object.FindObjectOfType<UnityEngine.Rendering.PostProcessing.DepthOfField>() is UnityEngine.Rendering.PostProcessing.DepthOfField dof)
				DebuggingOutput.AddOutput("dof", "Depth of field focus distance " + dof.focusDistance.value.ToString("0.00"));
			if (UnityEngine.Object.FindObjectOfType<GlobalWind>())
				DebuggingOutput.AddOutput("wind", "Wind " + GlobalWind.WindVector.ToString("0.00"));
			if (UnityEngine.Object.FindObjectOfType<CameraRigController>() is CameraRigController playCamera)
			{
				CameraShake shake = playCamera.GetComponent<CameraShake>();
				float strength = (float)Field(shake, "m_strenght").GetValue(shake);
				if (strength > 0f)
				{
					m_lastShake = Time.time - m_lastShakeTime > 0.5f ? strength : Mathf.Max(m_lastShake, strength);
					m_lastShakeTime = Time.time;
				}
				DebuggingOutput.AddOutput("play_camera", "Play camera at " + playCamera.transform.position.ToString("0.0") + ", rotation " + playCamera.transform.eulerAngles.ToString("0") + ", shake " + strength.ToString("0.00") + (m_lastShake > 0f ? " (last " + m_lastShake.ToString("0.00") + ", " + (Time.time - m_lastShakeTime).ToString("0.0") + " s ago)" : ""));
			}
			if (UnityEngine.Object.FindObjectOfType<CameraModifierVolume>() is CameraModifierVolume volume && UnityEngine.Object.FindObjectOfType<FollowCameraTrigger>() is FollowCameraTrigger follow)
				DebuggingOutput.AddOutput("camera_volume", "Camera volume " + (follow.GetTargets().Contains(volume) ? "entered, blend " + volume.Parameters.influence.ToString("0.00") : "not entered"));
			if (UnityEngine.Object.FindObjectOfType<FlockController>())
			{
				List<string> birds = new List<string>();
				foreach (BirdController bird in UnityEngine.Object.FindObjectsOfType<BirdController>())
					birds.Add(Field(bird, "m_state").GetValue(bird) + " " + (bird.transform.position.y - Height(bird.transform.position.z)).ToString("0.0") + " m up");
				DebuggingOutput.AddOutput("flock", "Flock: " + (birds.Count > 0 ? string.Join(", ", birds) : "out of view"));
			}
			if (RenderSettings.skybox != null)
			{
				string lightings = "";
				foreach (EnvironmentLighting lighting in UnityEngine.Object.FindObjectsOfType<EnvironmentLighting>())
					lightings += " " + lighting.name;
				DebuggingOutput.AddOutput("lighting", "Lighting" + lightings + ", ambient sky " + RenderSettings.ambientSkyColor.ToString("0.00") + ", fog " + RenderSettings.fogColor.ToString("0.00") + " from " + RenderSettings.fogStartDistance + " to " + RenderSettings.fogEndDistance + " m, sky exposure " + RenderSettings.skybox.GetFloat("_Exposure").ToString("0.0"));
			}
			if (UnityEngine.Object.FindObjectOfType<CameraMoveController>() is CameraMoveController menuCamera && GameObject.Find("CameraPositions") is GameObject spots)
			{
				Vector3 at = menuCamera.transform.GetChild(0).position;
				string spot = "";
				foreach (Transform target in spots.transform)
					if ((target.position - at).sqrMagnitude < 0.01f)
						spot = " (spot " + target.name + ")";
				DebuggingOutput.AddOutput("menu_camera", "Menu camera at " + at.ToString("0.0") + spot);
			}
		}
	}

	static Ground Ground(string name, float grip, float particles, Color color)
	{
		Ground ground = ScriptableObject.CreateInstance<Ground>();
		ground.name = name;
		ground.Grip = grip;
		ground.ParticleCount = particles;
		ground.DustParticleCount = particles;
		ground.ParticleWeight = 0.5f;
		ground.ParticleSize = 0.5f;
		ground.Color = color;
		ground.GroundAudio = ScriptableObject.CreateInstance<GroundAudioGroup>();
		ground.GroundAudio.rollAudio = Sound(name + "Roll");
		ground.GroundAudio.slideAudio = Sound(name + "Slide");
		ground.GroundAudio.impactAudio = Sound(name + "Impact");
		return ground;
	}

	// A sound: one clip (the art, a blank placeholder named after its path).
	static AudioClipGroup Sound(string name, string folder = "Audio/Grounds/")
	{
		AudioClipGroup group = new GameObject(name).AddComponent<AudioClipGroup>();
		Set(group, "m_clips", new[] { Resources.Load<AudioClip>(folder + name) });
		return group;
	}

	// Heights one metre apart and ground weights eight to the metre, by world x and z.
	static ChunkData Chunk(int column, int row)
	{
		ChunkData chunk = ScriptableObject.CreateInstance<ChunkData>();
		chunk.Initialize(column + row * 128);
		Vector2 min = new Vector2((column - 64) * 32f, (row - 64) * 32f);
		for (int x = 0; x < 32; x++)
			for (int z = 0; z < 32; z++)
				chunk.SetHeight(x, z, Height(min.y + z) + (min.x + x > 6f ? -13f : 1f));
		for (int x = 0; x < 256; x++)
			for (int z = 0; z < 256 && Mathf.Abs(min.x + x / 8f) < 3.5f; z++)
			{
				byte[] weights = chunk.GetGroundData(x, z).groundWeights;
				weights[0] = 0;
				weights[1] = 255;
			}
		return chunk;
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
