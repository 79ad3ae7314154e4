/*
 * Pushes inspector lighting settings into Unity's global render state. Apply activates the object,
 * sets trilight ambient colours, enables linear fog and assigns a procedural skybox material,
 * which is created on first use and then updated in place. Disable only deactivates the object;
 * the RenderSettings it changed stay as they are.
 */
using UnityEngine;

public class EnvironmentLighting : MonoBehaviour {

	/// <summary>
	/// Created by UpdateAtmoSkybox and reused across Apply calls.
	/// </summary>
	private Material atmoSkybox;

    [Header("Ambient Light")]
    [SerializeField]
    [ColorUsage(false, true)]
    private Color m_ambientSkyColor = new Color(0.55f, 0.59f, 0.87f);

    [SerializeField]
    [ColorUsage(false, true)]
    private Color m_ambientEquatorColor = new Color(0.14f, 0.21f, 0.53f);

    [SerializeField]
    [ColorUsage(false, true)]
    private Color m_ambientGroundColor = new Color(0.12f, 0.08f, 0.05f);

    [Header("Skybox")]
    [SerializeField]
    [Range(0f, 8f)]
    private float m_skyboxExposure = 3.0f;

    [SerializeField]
    [Range(0f, 3f)]
    private float m_skyboxAtmo = 1.0f;

    [Header("Fog")]
    [SerializeField]
    private Color m_fogColor = new Color(0.64f, 0.71f, 0.74f);

    [Range(0f, 3000.0f)]
    [SerializeField]
    private float m_fogStart = 10f;

    [Range(10f, 3000.0f)]
    [SerializeField]
    private float m_fogEnd = 250f;

    public void Apply ()
    {      
        // Enable
        this.gameObject.SetActive(true);


        // Ambient light
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
        RenderSettings.ambientSkyColor = m_ambientSkyColor;
        RenderSettings.ambientEquatorColor =  m_ambientEquatorColor;
        RenderSettings.ambientGroundColor = m_ambientGroundColor;


        // Fog
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogColor = m_fogColor;

        // Keeps the fog end at least one unit beyond the start: start 300 and end 250 become 301.
        // The corrected value is written back to the field.
        m_fogEnd = Mathf.Max(m_fogStart + 1, m_fogEnd);
        RenderSettings.fogStartDistance = m_fogStart;
        RenderSettings.fogEndDistance = m_fogEnd;


        // Skybox
        UpdateAtmoSkybox();
        RenderSettings.skybox = atmoSkybox;
    }

    private void UpdateAtmoSkybox ()
    {
        if (atmoSkybox == null)
        {
            atmoSkybox = new Material(Shader.Find("Skybox/Procedural"));
            // HideAndDontSave keeps the generated material out of the hierarchy, out of saved
            // scenes and out of unused-asset unloading.
            atmoSkybox.hideFlags = HideFlags.HideAndDontSave;
        }
        atmoSkybox.name = "AutoGen_RouteSkybox";
        atmoSkybox.SetFloat("_Exposure", m_skyboxExposure);
        atmoSkybox.SetFloat("_AtmosphereThickness", m_skyboxAtmo);
        // Asks Unity to recompute ambient and reflection lighting from the environment.
        DynamicGI.UpdateEnvironment();
    }

    public void Disable ()
    {
        // Disable
        this.gameObject.SetActive(false);
    }
}
