/*
 * Shows a running timer or a progress percentage on a TextMeshPro label, then a finish text once
 * any collider enters this object's trigger. Time mode counts up from m_startTime. Percent mode
 * maps the first player's distance to this object's box collider, measured from the distance at
 * reset, onto the range from m_startPercent to m_endPercent. RESET_COUNTER restarts both modes.
 * With m_renderOnlyBike it also restores full camera rendering, which the finish switches to a
 * bike-only view after m_delayTime seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using Pelnevia.Downhill;
using TMPro;

public class CaptureFakeTimeDisplay : MonoBehaviour
{
	public enum DisplayMode { Time, Percentage };
	public enum BestTime { personal, daily, alltime };
	public TextMeshPro m_text;
	public float m_startTime = 30;
	public float m_startPercent = 0.1f;
	public float m_endPercent = 0.3f;
	public float m_delayTime = 2;
	public DisplayMode m_mode;
	[Header("Time Mode")]
	public BestTime m_bestTimeMode;
	[Header("Percent Mode")]
	public string m_finishMessage;
	[Header("Rendering options")]
	public bool m_renderOnlyBike;
	float m_time;
	bool m_finished;
	float m_startDistance;
	float m_percent;
	/// <summary>
	/// The finish banners use TextMeshPro color tags and end with a line break.
	/// </summary>
	const string NEW_BEST_ALLTIME_PREFIX = "<#D4C606D2>new all-time best</color>\n";
	const string NEW_BEST_DAILY_PREFIX = "<#D4C606D2>new daily best</color>\n";
	const string NEW_BEST_PERSONAL_PREFIX = "<#D4C606D2>new personal best</color>\n";

    void Start()
    {
		// Until the first RESET_COUNTER, m_time and m_startDistance keep their zero defaults.
		EventBus.AddListener(GameEvent.RESET_COUNTER, new UnityAction(Reset));
		GetComponent<Collider>().isTrigger = true;
	}

	void Reset()
    {
		if(m_renderOnlyBike)
        {
			// int.MaxValue sets every layer bit except the top one, layer 31.
			ScreenManager.GamePanel.ActiveCamera.cullingMask = int.MaxValue;
			ScreenManager.GamePanel.ActiveCamera.clearFlags = CameraClearFlags.Skybox;
			RenderSettings.fog = true;
		}
		m_time = m_startTime;
		m_startDistance = GetDistance();
		m_finished = false;
	}

	void OnTriggerEnter(Collider other)
    {
		// Any collider counts; nothing checks what entered.
		m_finished = true;
		if (m_renderOnlyBike)
		{
			Scheduler.DelayedCall(() =>
			{
				// Only the Bike layer is drawn, over solid black with fog off.
				ScreenManager.GamePanel.ActiveCamera.cullingMask = LayerMask.GetMask("Bike");
				ScreenManager.GamePanel.ActiveCamera.clearFlags = CameraClearFlags.SolidColor;
				ScreenManager.GamePanel.ActiveCamera.backgroundColor = new Color(0f, 0f, 0f, 1f);
				RenderSettings.fog = false;
			}, m_delayTime);
		}
	}

    void Update()
    {
		switch(m_mode)
		{
			case DisplayMode.Time: UpdateTimeMode(); break;
			case DisplayMode.Percentage: UpdatePercentMode(); break;
		}
    }

	void UpdateTimeMode()
    {
		if(!m_finished)
		{
			m_time += Time.deltaTime;
			m_text.text = TimeString();
		}
        else
        {
			switch(m_bestTimeMode)
            {
				case BestTime.alltime: m_text.text = NEW_BEST_ALLTIME_PREFIX; break;
				case BestTime.daily: m_text.text = NEW_BEST_DAILY_PREFIX; break;
				case BestTime.personal: m_text.text = NEW_BEST_PERSONAL_PREFIX; break;
			}
        }
	}

	void UpdatePercentMode()
    {
        if(!m_finished)
        {
			float dist = GetDistance();
			// Not clamped: with a start distance of 20 and a current distance of 5, 0.1 + 0.75 ×
			// 0.2 gives 0.25, shown as 25.0%. Moving farther away than the start gives less than
			// m_startPercent.
			m_percent = m_startPercent + (1-dist / m_startDistance) * (m_endPercent - m_startPercent);
			m_text.text = PercentString();
		}
        else
        {
			m_text.text = m_finishMessage;
        }
	}

	float GetDistance()
    {
		float dist = 10000;
		Transform[] pathpos = PlayerManager.PlayerTransforms;
		if (pathpos != null && pathpos.Length > 0)
		{
			Vector3 pos = pathpos[0].position;
			BoxCollider col = GetComponent<BoxCollider>();
			// Distance to the nearest point of the collider's world bounds, zero inside them;
			// 10000 is returned when there are no players.
			dist = Vector3.Distance(pos, col.bounds.ClosestPoint(pos));
		}
		return dist;
	}

	string TimeString()
    {
		// One decimal place, so 31.27 shows as 31.3.
		string ts = m_time.ToString("0.0");
		return ts;
	}

	string PercentString()
    {
		string ts = m_percent.ToString("0.0%");
		return ts;
	}
}
