using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Rider;
using UnityEngine;

namespace Pelnevia.Framework.Graphics
{
    // A rider or bike part mesh with its palette colours, limited to the helmets and hair styles it goes with (none listed: all).
    // Hues are applied through the UVs: the texture is a hue atlas, so a hue offsets u (skin) and v (hair).
    [Serializable]
    public class ColorizedMesh
    {
        public Mesh m_mesh;
        public List<Color32> m_colors;
        public List<HelmetType> m_helmetTypes;
        public List<HairType> m_hairTypes;

        public bool AppliesTo(HelmetType helmet)
        {
            return m_helmetTypes.Count == 0 || m_helmetTypes.Contains(helmet);
        }

        public bool AppliesTo(HairType hair)
        {
            return m_hairTypes.Count == 0 || m_hairTypes.Contains(hair);
        }

        public static Vector2[] Colorize(Vector2[] uv, float skinHue, float hairHue)
        {
            // Copies the lazy sequence into a new array of the same length.
            return new List<Vector2>(MergeUV(uv, skinHue, hairHue)).ToArray();
        }

        public static IEnumerable<Vector2> MergeUV(Vector2[] uv, float u, float v)
        {
            foreach (Vector2 coordinate in uv)
            {
                // Repeat wraps into [0, 1). For example, u 0.9 with hue 0.3 gives 0.2.
                yield return new Vector2(Mathf.Repeat(coordinate.x + u, 1f), Mathf.Repeat(coordinate.y + v, 1f));
            }
        }

        // A vertex colour's red channel picks the palette entry; alpha is kept.
        public static IEnumerable<Color32> Colorize(Color32[] colors, List<Color32> palette)
        {
            foreach (Color32 color in colors)
            {
                // Red is scaled to an index. With 4 colours, r 200 gives 200*4/256 = 3. An empty
                // palette gives index -1 and throws.
                Color32 picked = palette[Mathf.Min(color.r * palette.Count / 256, palette.Count - 1)];
                picked.a = color.a;
                yield return picked;
            }
        }
    }
}
