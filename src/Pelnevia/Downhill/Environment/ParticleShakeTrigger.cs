using System;
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Framework.Audio;
using UnityEngine;

public class ParticleShakeTrigger : GroundedDeathTrigger
{
	[Serializable]
	public class EventObject
	{
		public Component m_eventReceiver;

		public int m_minEventNumber = 1;

		public int m_maxEventNumber = 3;

		public int m_eventChance = 10;
	}

	[SerializeField]
	private float m_shakeStrength = 0.5f;

	[SerializeField]
	private float m_shakeDuration = 0.75f;

	[SerializeField]
	private float m_shakeFrequency = 3f;

	[SerializeField]
	private bool m_shakeOnCrash;

	[SerializeField]
	private GameObject m_particlePrefab;

	[SerializeField]
	private float m_emissionCount = 2f;

	[SerializeField]
	private AudioClipGroup m_impactAudioGroup;

	[SerializeField]
	public List<Transform> m_eventSpawnPoints = new List<Transform>();

	[SerializeField]
	public List<EventObject> m_eventObjects = new List<EventObject>();

	private ParticleSystem impactParticles;

	private bool effectsInitialized;

	[SerializeField]
	[HideInInspector]
	private Transform m_shakeTransform;

	private MaterialPropertyBlock propertyBlock;

	private Renderer vegetationRenderer;

	protected override void InitializeTrigger()
	{
		InitializeEffects();
		base.InitializeTrigger();
	}

	public void InitializeEffects()
	{
		if (m_particlePrefab != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(m_particlePrefab);
			Transform transform = gameObject.transform;
			Vector3 localPosition = transform.localPosition;
			Quaternion localRotation = transform.localRotation;
			Vector3 localScale = transform.localScale;
			transform.parent = base.transform;
			transform.localPosition = localPosition;
			transform.localRotation = localRotation;
			transform.localScale = localScale;
			impactParticles = gameObject.GetComponent<ParticleSystem>();
		}
		if (m_shakeTransform == null)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].sharedMaterial.shader.name.Contains("Vegetation"))
				{
					vegetationRenderer = renderers[i];
				}
			}
			propertyBlock = new MaterialPropertyBlock();
			vegetationRenderer.GetPropertyBlock(propertyBlock);
		}
		effectsInitialized = true;
	}

	protected override void ResetTrigger()
	{
		if (effectsInitialized)
		{
			if (m_shakeOnCrash)
			{
				if (m_shakeTransform != null)
				{
					m_shakeTransform.localRotation = Quaternion.identity;
				}
				StopCoroutine("][[[[][[[[][[]][][]][]]][]][][]][]]][]][]]]][][");
			}
			if (impactParticles != null)
			{
				impactParticles.Clear();
			}
		}
		base.ResetTrigger();
	}

	public override void OnTriggerFired(int playerIndex, bool isCollision)
	{
		base.OnTriggerFired(playerIndex, isCollision);
		if (m_shakeOnCrash)
		{
			StopCoroutine("][[[[][[[[][[]][][]][]]][]][][]][]]][]][]]]][][");
			StartCoroutine("][[[[][[[[][[]][][]][]]][]][][]][]]][]][]]]][][", currentImpact);
		}
		if (impactParticles != null)
		{
			impactParticles.transform.rotation = Quaternion.LookRotation(PlanarVector.Convert(currentImpact.Velocity), Vector3.up);
			ParticleSystem.Burst burst = new ParticleSystem.Burst(0f, (short)((float)(int)m_emissionCount * currentImpact.Impulse));
			impactParticles.emission.SetBursts(new ParticleSystem.Burst[1] { burst }, 1);
			impactParticles.Play();
			WindForceController component = impactParticles.GetComponent<WindForceController>();
			component.UpdateWind();
		}
		if (m_impactAudioGroup != null)
		{
			AudioPlayer.Play(m_impactAudioGroup, currentImpact.Impulse);
		}
		if (m_eventObjects.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < m_eventObjects.Count; i++)
		{
			int roll = UnityEngine.Random.Range(0, 100);
			if (roll >= m_eventObjects[i].m_eventChance)
			{
				continue;
			}
			int count = UnityEngine.Random.Range(m_eventObjects[i].m_minEventNumber, m_eventObjects[i].m_maxEventNumber);
			for (int j = 0; j < count; j++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(m_eventObjects[i].m_eventReceiver.gameObject);
				gameObject.transform.localScale = Vector3.one;
				if (m_eventSpawnPoints.Count > 0)
				{
					gameObject.transform.position = m_eventSpawnPoints[UnityEngine.Random.Range(0, m_eventSpawnPoints.Count)].position;
				}
				gameObject.GetComponent<IPopupPresenter>().Show(currentImpact, true);
			}
		}
	}

	private IEnumerator ShakeRoutine(ImpactInfo impact)
	{
		float inverseDuration = 1f / m_shakeDuration;
		float elapsedTime = 0f;
		float angularSpeed = m_shakeFrequency * m_shakeDuration;
		float amplitude = m_shakeStrength * impact.Impulse;
		float phase = UnityEngine.Random.Range(0f, (float)Math.PI);
		PlanarVector direction = impact.Velocity.Normalized();
		Vector3 shakeAxis = new Vector3(direction.y, 0f, 0f - direction.x);
		float decayFactor = 1f;
		float shakeAmount = 0f;
		while (elapsedTime < 1f)
		{
			shakeAmount = Mathf.Sin(elapsedTime * angularSpeed) * amplitude * decayFactor * decayFactor;
			if (m_shakeTransform != null)
			{
				ApplyTransformShake(shakeAxis, shakeAmount);
			}
			else
			{
				ApplyWindShake(direction, shakeAmount);
			}
			yield return null;
			elapsedTime += Scheduler.GetDeltaTime() * inverseDuration;
			decayFactor = 1f - elapsedTime;
		}
		if (m_shakeTransform != null)
		{
			m_shakeTransform.localRotation = Quaternion.identity;
		}
		else
		{
			vegetationRenderer.SetPropertyBlock(null);
		}
	}

	private void ApplyTransformShake(Vector3 axis, float angle)
	{
		m_shakeTransform.localRotation = Quaternion.identity;
		m_shakeTransform.RotateAround(m_shakeTransform.position, axis, angle);
	}

	private void ApplyWindShake(PlanarVector direction, float amount)
	{
		propertyBlock.SetVector("_Wind", new Vector4(direction.x, direction.y, 0f, 0f) * 0.1f * amount + GlobalWind.WindVector);
		vegetationRenderer.SetPropertyBlock(propertyBlock, 0);
	}
}
