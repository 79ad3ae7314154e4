/*
 * Path asset pairing a spline with a list of per-point parameters. ComputeHash adds the spline's
 * hash to the sum of the parameter hashes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pelnevia.Framework.Graphics;
using UnityEngine;

namespace Pelnevia.Downhill.TerrainSystem.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "Pelnevia Industries/Terrain System/Path", fileName = "path.asset")]
    public class PathData : ScriptableObject
    {
        public bool enabled;
        public Spline m_spline;
        public List<PathPointParameter> m_parameter;

        public void Initialize()
        {
            name = "pathData_" + Path.GetRandomFileName();
            // Path.GetRandomFileName returns a name with an extension; cutting at the last dot
            // leaves "pathData_" plus the random stem.
            name = name.Substring(0, name.LastIndexOf('.'));
            enabled = true;
        }


        public int ComputeParameterHash()
        {
            // The sum is kept in a long and reduced modulo int.MaxValue so the cast fits.
            long param = 0;
            for(int i=0; i<m_parameter.Count; i++)
            {
                param += m_parameter[i].GetHashCode();
            }
            return (int)(param % int.MaxValue);
        }

        public int ComputeHash()
        {
            return m_spline.GetHashCode() + ComputeParameterHash();
        }
    }
}
