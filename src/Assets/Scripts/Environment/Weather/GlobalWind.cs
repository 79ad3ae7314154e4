using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GlobalWind : MonoBehaviour
{
    static GlobalWind _instance;                        // Instance of the global wind
    int _globalWindPropertyID;                          // Property ID cache
    Vector4 _currentGlobalWind = Vector4.zero;          // Cache value of the latest evalution of the global wind (x,y: current | z,w: past)
    float _currentOffset;
    Pelnevia.Downhill.Environment.Weather.WindParameter _worldWindParameter;
    Pelnevia.Downhill.Environment.Weather.WindParameter _currentWindParameter;
    List<WindArea> _windReceivers;
    bool _initialized;

    [SerializeField] float m_windVariationSampleDelta = 0.633f;                 // Current and past sample delta

    // Instance to the global wind effect parameters
    static GlobalWind instance
    {
        get
        {
            if(_instance == null)
            {
                // A scene object takes priority; the hidden fallback is created only when none
                // exists.
                _instance = FindObjectOfType<GlobalWind>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("GlobalWind_Auto");
                    _instance = go.AddComponent<GlobalWind>();
                    go.hideFlags = HideFlags.HideAndDontSave;
                    // AddComponent already runs Awake on the new active object, so this call
                    // returns early through the _initialized guard.
                    _instance.Initialize();
                }            
            }
            return _instance;
        }
    }

    // Current global wind value
    public static Vector4 WindVector => instance._currentGlobalWind;

    public static Pelnevia.Downhill.Environment.Weather.WindParameter GetCurrentWind()
    {
        return instance._worldWindParameter;
    }

    public static void SetCurrentWind(Pelnevia.Downhill.Environment.Weather.WindParameter windInfo)
    {
        instance._worldWindParameter = windInfo;
    }

    public static void ApplyWind(Pelnevia.Downhill.Environment.Weather.WindParameter windNew, float lerp)
    {
        Pelnevia.Downhill.Environment.Weather.WindParameter blended = instance._worldWindParameter;
        // LerpAngle takes the short way across 0/360: from 350 to 10 at 0.5 it gives 360, the same
        // heading as 0.
        blended.windDirection = Mathf.LerpAngle(blended.windDirection, windNew.windDirection, lerp);
        blended.windStrength = Mathf.Lerp(blended.windStrength, windNew.windStrength, lerp);
        blended.windVariationAmplitude = Mathf.Lerp(blended.windVariationAmplitude, windNew.windVariationAmplitude, lerp);
        blended.windVariationFrequency = Mathf.Lerp(blended.windVariationFrequency, windNew.windVariationFrequency, lerp);
        instance._worldWindParameter = blended;
    }

    public static void RegisterWindArea(WindArea windArea)
    {
        if (!instance._windReceivers.Contains(windArea))
        {
            instance._windReceivers.Add(windArea);
        }
    }
    public static void UnregisterWindArea(WindArea windArea)
    {
        // Matches by instance ID; RegisterWindArea never adds duplicates, so at most one entry is
        // removed.
        instance._windReceivers.RemoveAll(item => item.GetInstanceID() == windArea.GetInstanceID());        
    }

    int PropertyID
    {
        get
        {
            // Zero marks the ID as not yet looked up, so the lookup runs on first use only.
            if (_globalWindPropertyID == 0)
            {
                _globalWindPropertyID = Shader.PropertyToID("_Wind");
            }
            return _globalWindPropertyID;
        }
    }

    void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Avoid multiple initializations due to the creation of the component
        // and possible double instances of the global wind system
        if(_initialized)
            return;

        // Cache the wind receivers
        _windReceivers = new List<WindArea>();

        // To be accessible, the global wind system, need to be
        // initialized before any call is done using the class,
        // for that reason, it is necessary to create an instance in Awake
        if (_instance == null)
        {
            // No problems, this is the main instance          
            _instance = this;
        }
        else
        {
            // This component still builds its own list and runs its own Update, while the static
            // accessors keep using the first instance.
            Debug.LogWarning($"Multiple GlobalWind objects created!", gameObject);
        }

        _initialized = true;
    }

    private void OnEnable()
    {
        // Every enable restarts from zero wind until the next Update writes a fresh value.
        _currentGlobalWind = new Vector4(0f, 0f, 0f, 0f);
    }

    private void OnDisable()
    {
    }

    private void Update()
    {        
        // Update the current world wind parameters
        UpdateWorldWindParameters();
        // Update the global wind on shader (global wind)
        InternalUpdateGlobalWind(Scheduler.GetDeltaTime(), _currentWindParameter);
    }    

    private void InternalUpdateGlobalWind(float delta, Pelnevia.Downhill.Environment.Weather.WindParameter parameters)
    {
        // The offset advances by frequency per second: frequency 2 over a 0.5 s frame adds 1.
        _currentOffset += delta * parameters.windVariationFrequency;

        // Direction is in degrees with 0 along +y and 90 along +x: direction 90, strength 3 gives
        // (3, 0).
        _currentGlobalWind.x = Mathf.Sin(parameters.windDirection * Mathf.Deg2Rad) * parameters.windStrength;
        _currentGlobalWind.y = Mathf.Cos(parameters.windDirection * Mathf.Deg2Rad) * parameters.windStrength;

        // z,w start from the same base and differ only by noise sampled m_windVariationSampleDelta
        // earlier along the offset, which makes them the past value.
        _currentGlobalWind.z = _currentGlobalWind.x;
        _currentGlobalWind.w = _currentGlobalWind.y;

        // The second noise coordinate drifts at 0.02 of the offset, so samples don't stay on one
        // noise row.
        float globalWindOffsetCoordinate = _currentOffset * 0.02f;

        // Add noise component to the global wind force
        _currentGlobalWind.x += parameters.windVariationAmplitude * (Mathf.PerlinNoise(_currentOffset, globalWindOffsetCoordinate) - 0.5f);
        // The 2.5 shift decorrelates y noise from x; subtracting 0.5 centres each term at about
        // ±0.5 × amplitude.
        _currentGlobalWind.y += parameters.windVariationAmplitude * (Mathf.PerlinNoise(_currentOffset + 2.5f, -globalWindOffsetCoordinate) - 0.5f);
        _currentGlobalWind.z += parameters.windVariationAmplitude * (Mathf.PerlinNoise(_currentOffset - m_windVariationSampleDelta, globalWindOffsetCoordinate) - 0.5f);
        _currentGlobalWind.w += parameters.windVariationAmplitude * (Mathf.PerlinNoise(_currentOffset - m_windVariationSampleDelta + 2.5f, -globalWindOffsetCoordinate) - 0.5f);

        // Update the global wind
        Shader.SetGlobalVector(PropertyID, _currentGlobalWind);
    }

    private void UpdateWorldWindParameters()
    {
        // Global from world
        _currentWindParameter = _worldWindParameter;
        
        // Apply each registered wind area on top of the world wind
        for (int i = 0; i < _windReceivers.Count; i++)
        {            
            // With weight 1 and invWeight 0, each area overwrites the result fully: the last
            // registered area wins, and the world wind applies only when no area is registered.
            float weight = 1f;
            float invWeight = 1 - weight;
            _currentWindParameter.windDirection = _currentWindParameter.windDirection * invWeight + _windReceivers[i].Parameters.windDirection * weight;
            _currentWindParameter.windStrength = _currentWindParameter.windStrength * invWeight + _windReceivers[i].Parameters.windStrength * weight;
            _currentWindParameter.windVariationAmplitude = _currentWindParameter.windVariationAmplitude * invWeight + _windReceivers[i].Parameters.windVariationAmplitude * weight;
            _currentWindParameter.windVariationFrequency = _currentWindParameter.windVariationFrequency * invWeight + _windReceivers[i].Parameters.windVariationFrequency * weight;
        }
    }
}
