/*
 * When the level starts, switches on the listed GameObjects and MonoBehaviours, skipping null
 * entries, and then disables itself. With m_enabled false it never subscribes to the level start.
 */
using UnityEngine;

public class ObjectEnabler : MonoBehaviour
{
    [SerializeField] private bool            m_enabled = true;
    [SerializeField] private GameObject[]    m_objectsToEnable;
    [SerializeField] private MonoBehaviour[] m_componentsToEnable;

    private void Awake()
    {
        if ( m_enabled )
        {
            EventBus.AddListener( GameEvent.LevelStarted, EnableObjects );
        }
    }

    private void OnDestroy()
    {
        // Removing the listener is run even if Awake never added it.
        EventBus.RemoveListener( GameEvent.LevelStarted, EnableObjects );
    }

    private void EnableObjects()
    {
        for ( int i = 0; i < m_objectsToEnable.Length; i++ )
        {
            if ( m_objectsToEnable[ i ] != null )
            {
                m_objectsToEnable[ i ].SetActive( true );
            }
        }

        for ( int i = 0; i < m_componentsToEnable.Length; i++ )
        {
            if ( m_componentsToEnable[ i ] != null )
            {
                m_componentsToEnable[ i ].enabled = true;
            }
        }

        // Disabling the component does not remove the listener; only OnDestroy does, so a later
        // LevelStarted would run this again.
        enabled = false;
    }
}
