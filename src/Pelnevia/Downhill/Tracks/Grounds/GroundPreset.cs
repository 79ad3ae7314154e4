/*
 * An asset holding Ground entries; GetGround returns null for indices at or past the end, while
 * negative indices are not guarded.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Tracks.Grounds
{
    [CreateAssetMenu( fileName = "newGroundSet", menuName = "Pelnevia Industries/Ground Set", order = 161 )]
    public class GroundPreset : ScriptableObject
    {
        [SerializeField] private Ground[] m_grounds;

        public Ground GetGround( int index )
        {
            return index >= m_grounds.Length ? null : m_grounds[ index ];
        }
    }
}
