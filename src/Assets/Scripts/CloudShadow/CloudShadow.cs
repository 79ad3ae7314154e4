using System.Collections;
using UnityEngine;

// Master script of cloud shadow implementation.
// It uses the directional light of the scene as the cookie target.
// It has a range of properties that influence the strength of the cloud shadows
// and can scroll the shadows as clouds do, emulating wind.
public class CloudShadow : MonoBehaviour
{
    static CloudShadow _instance;

    static float _windPhaseForCurrentFrame;

    [SerializeField] float m_cloudScale = 10;
    [SerializeField] Vector2 m_cloudSpeed;
    [SerializeField] Texture2D m_cloudTexture;
    [SerializeField] float m_cloudDensity;
    [SerializeField] float m_cloudCoverage;

    private static RenderTexture m_processedTexture;
    static int m_cloudTextureInstanceID;
    static float m_cloudDensityCache;
    static float m_cloudCoverageCache;

    Transform _transform;
    Vector3 _initialPosition;

    Light _light;
    int m_ShaderMainTextureId;
    int m_ShaderDensityId;
    int m_ShaderCoverageId;

    Mesh m_Mesh;

    Material _cacheMaterial;

    GameObject _cloudRendererObject;    // The renderer this instance created and hooked

    bool _updateTexture;    // If need to update the cloud texture processing

    // Coroutine, to wait for the processed cloud texture before assigning it to the light
    IEnumerator Start()
    {
        // Get the main light and validate
        _light = FindObjectOfType<Light>();
        if (_light.type != LightType.Directional)
            Debug.LogException(new System.Exception("Wrong light type. Cloud shadows work only with directional lights."));

        // Get the transform and the position
        _transform = transform;
        _initialPosition = _transform.position;

        // Checking for the main instance initializes it if none exists yet
        if (isMainInstance)
            Debug.Log("New CloudShadow MasterNode created.");
        else
        {
            _cloudRendererObject = _instance._cloudRendererObject;
            _cloudRendererObject.GetComponent<PostRenderHook>().OnPostRenderEvent += OnPostRender;
        }

        // Wait until the processed texture is created before assigning it to the current light
        yield return new WaitUntil(() => m_processedTexture != null);
        _light.cookie = m_processedTexture;
    }

    /// <summary>
    /// Render texture creation and cache of material and mesh
    /// </summary>
    private void CreateObjectToRender()
    {        
        // Create an object and a camera to render the cloud shadow texture
        GameObject cloudRendererObject = new GameObject("cloudRenderer_autoGen");
        cloudRendererObject.hideFlags = HideFlags.HideAndDontSave;
        _cloudRendererObject = cloudRendererObject;

        // Attach a camera and prepare to render
        Camera cloudRenderer = cloudRendererObject.AddComponent<Camera>();
        cloudRenderer.cullingMask = 0;
        cloudRenderer.clearFlags = CameraClearFlags.Nothing;
        cloudRenderer.depth = -100;

        // Add the component that will carry the post render event
        PostRenderHook postRenderer = cloudRendererObject.AddComponent<PostRenderHook>();
        postRenderer.OnPostRenderEvent += OnPostRender;
    }

    /// <summary>
    /// Existence of the main instance of the cloud shadow effect
    /// </summary>
    private void OnDisable()
    {
        PostRenderHook cloudRendererObject = null;

        // There may be a destroyed object on the way, in that case decline
        try
        {
             cloudRendererObject = _cloudRendererObject.GetComponent<PostRenderHook>();
        }
        catch { return; }

        cloudRendererObject.OnPostRenderEvent -= OnPostRender;
    }

    private void OnEnable()
    {
        if (_cloudRendererObject != null)
            _cloudRendererObject.GetComponent<PostRenderHook>().OnPostRenderEvent += OnPostRender;
    }

    private void OnDestroy()
    {
        if (_instance != this) return;
        _instance = null;
        if (_cloudRendererObject != null) Destroy(_cloudRendererObject);
        if (_cacheMaterial != null) Destroy(_cacheMaterial);
        if (m_Mesh != null) Destroy(m_Mesh);
        if (m_processedTexture != null) Destroy(m_processedTexture);
        m_processedTexture = null;
    }

    // Cloud shadow effect rendering
    private void OnPostRender()
    {
        // Update the shadow texture only if this is the main instance
        if (isMainInstance)
        {
            UpdateWindPhase();

            int refreshRatio = 1;
            if (Time.frameCount % refreshRatio == 0)
            {
                UpdateCloudTexture();
                ProcessCloudShadowTexture();
            }
        }

        // Common update to all instances
        UpdateScrollingPosition();
    }

    #region MainInstance
    /// <summary>
    /// Is this the main and primary instance of the cloud shadow modifier.
    /// If not, it skips the texture processing.
    /// </summary>
    private bool isMainInstance
    {
        get
        {
            if (_instance == null)
            {
                // If none exists, create the one for the main instance
                InitializeMainInstance();
            }
            else
            {
                // If there was an instance created and it is different to this, this is not the main instance
                if (_instance.GetInstanceID() != GetInstanceID()) return false;
            }

            // If was already assigned no new objects will be created.
            return true;

        }
    }

    /// <summary>
    /// Initialization of the only and main instance of the cloud shadow effects
    /// </summary>
    private void InitializeMainInstance()
    {
        m_ShaderMainTextureId = Shader.PropertyToID("_MainTex");
        m_ShaderDensityId = Shader.PropertyToID("_Density");
        m_ShaderCoverageId = Shader.PropertyToID("_Coverage");

        // Precache the mesh (that is re-used) and the material (that is re-used as well)
        CreateMeshQuad();
        CreateMaterial();

        // Create the camera for post render
        CreateObjectToRender();

        // Assign the main instance for the cloud shadow
        _instance = this;

    }
    #endregion

    #region Update
    /// <summary>
    /// Wind phase updating
    /// </summary>
    private void UpdateWindPhase()
    {
        _windPhaseForCurrentFrame += Scheduler.GetDeltaTime();
    }

    /// <summary>
    /// Updates the scrolling position for cloud animations
    /// </summary>
    private void UpdateScrollingPosition()
    {
        // Update the cookie scale and the speed
        _light.cookieSize = m_cloudScale;
        Vector2 cloudScrollingPos = m_cloudSpeed * _windPhaseForCurrentFrame;
        cloudScrollingPos.x = cloudScrollingPos.x % _light.cookieSize;
        cloudScrollingPos.y = cloudScrollingPos.y % _light.cookieSize;

        _transform.position = _initialPosition + _transform.right * cloudScrollingPos.x + _transform.up * cloudScrollingPos.y;
    }

    /// <summary>
    /// Cache texture creation, texture has changed
    /// </summary>
    private void UpdateCloudTexture()
    {
        if (m_processedTexture == null)
        {
            m_processedTexture = new RenderTexture(m_cloudTexture.width, m_cloudTexture.height, 0, RenderTextureFormat.ARGB32);
            m_processedTexture.filterMode = FilterMode.Bilinear;
            m_processedTexture.wrapMode = TextureWrapMode.Repeat;
            _updateTexture = true;
        }

        // Texture has changed (per instance ID)
        int currentCloudTextureInstanceID = m_cloudTexture.GetInstanceID();
        if (m_cloudDensity != m_cloudDensityCache || m_cloudCoverage != m_cloudCoverageCache || currentCloudTextureInstanceID != m_cloudTextureInstanceID)
        {
            _updateTexture = true;
            m_cloudTextureInstanceID = currentCloudTextureInstanceID;
            m_cloudDensityCache = m_cloudDensity;
            m_cloudCoverageCache = m_cloudCoverage;
        }
    }

    /// <summary>
    /// Processing of the cloud shadow texture (and caching)
    /// </summary>
    private void ProcessCloudShadowTexture()
    {
        if (!_updateTexture) return;

        // Set shader properties and use the processed texture as render target
        _cacheMaterial.SetTexture(m_ShaderMainTextureId, m_cloudTexture);
        _cacheMaterial.SetFloat(m_ShaderDensityId, m_cloudDensity);
        _cacheMaterial.SetFloat(m_ShaderCoverageId, m_cloudCoverage);
        Graphics.SetRenderTarget(m_processedTexture);

        // Clear the render target
        GL.Clear(true, true, Color.white);

        // Set the matrix just to in case there was anything observable in the rendering pass
        GL.PushMatrix();
        GL.LoadOrtho();

        // If we can proccess the shader pass draw the mesh and perform the pass
        if (_cacheMaterial.SetPass(0))
            Graphics.DrawMeshNow(m_Mesh, Matrix4x4.identity);

        // Return from the matrix
        GL.PopMatrix();

        // Restore the render target
        Graphics.SetRenderTarget(null);

        _updateTexture = false;
    }

    private void CreateMaterial()
    {
        // Create the material with the cloud shadow processor shader
        Shader shader = Shader.Find("Hidden/CloudShadowProcessor");
        _cacheMaterial = new Material(shader);
    }

    private void CreateMeshQuad()
    {
        m_Mesh = new Mesh();
        m_Mesh.vertices = new[]
        {
            new Vector3(0, 0, .5f),
            new Vector3(0, 1, .5f),
            new Vector3(1, 1, .5f),
            new Vector3(1, 0, .5f)
                };
        m_Mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        m_Mesh.triangles = new[] { 0, 1, 2, 2, 3, 0 };
    }
    #endregion
}
