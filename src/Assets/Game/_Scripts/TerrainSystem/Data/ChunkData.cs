/*
 * Terrain chunk data asset holding a 32×32 height grid and a 256×256 grid of ground weights. Both
 * grids are stored as flat arrays indexed x + z * width, and the chunk also links to up to eight
 * neighbouring chunks. Initialize allocates both arrays, so a fresh instance needs it before any
 * getter or setter is used. The stored hash mirrors the chunk index and alone decides equality.
 * PathPointParameter holds the cross-section settings of one path point and blends between two of
 * them.
 */
using System;
using Pelnevia.Framework.Graphics;
using UnityEngine;

namespace Pelnevia.Downhill.TerrainSystem.Data
{
    [Serializable]
    [PreferBinarySerialization]
    public class ChunkData : ScriptableObject, IEquatable<ChunkData>
    {
        public int index;

        [HideInInspector]
        [SerializeField]
        private float[] heights;

        [HideInInspector]
        [SerializeField]
        private ChunkGroundData[] groundData;

        /// <summary>
        /// Copy of index written by UpdateHash; Equals compares only this value.
        /// </summary>
        [SerializeField]
        private int m_hash;

        public bool editorEnabled = true;

        public int Hash
        {
            get { return m_hash; }
        }

        #region Neighbouring chunks
        public ChunkData connectionX
        {
            get; set;
        }
        public ChunkData connectionZ
        {
            get; set;
        }
        public ChunkData connectionx
        {
            get; set;
        }
        public ChunkData connectionz
        {
            get; set;
        }
        public ChunkData connectionxz
        {
            get; set;
        }
        public ChunkData connectionXz
        {
            get; set;
        }
        public ChunkData connectionxZ
        {
            get; set;
        }
        public ChunkData connectionXZ
        {
            get; set;
        }
        #endregion

        public float GetHeight(int x, int z)
        {
            // Row-major lookup: GetHeight(3, 2) reads heights[3 + 2 * 32] = heights[67]. x is not
            // checked against the row width, so x = 32, z = 0 reads the first cell of row 1.
            return heights[x + z * 32];
        }

        public void SetHeight(int x, int z, float height)
        {
            heights[x + z * 32] = height;
            UpdateHash();
        }

        public ChunkGroundData GetGroundData(int x, int z)
        {
            // Same layout as the heights, with a row width of 256.
            return groundData[x + z * 256];
        }


        public void SetGroundData(int x, int z, ChunkGroundData newData)
        {
            groundData[x + z * 256] = newData;
            UpdateHash();
        }

        public void Initialize(int index)
        {
            this.index = index;
            int arraySize = 256 * 256;
            heights = new float[32 * 32];
            groundData = new ChunkGroundData[arraySize];
            for (int i = 0; i < arraySize; i++)
            {
                groundData[i] = new ChunkGroundData(0);
            }
            UpdateHash();
        }

        public void UpdateHash()
        {
            // The hash comes from index alone, so height or ground edits leave it unchanged; it
            // moves only when index differs.
            if(index != m_hash)
            {
                m_hash = index;
            }
        }

        public bool Equals(ChunkData other)
        {
            // Two chunks count as equal when their hashes, and so their indices, match, whatever
            // their heights or ground data.
            return m_hash.Equals(other.m_hash);
        }
    }

    [Serializable]
    public struct ChunkGroundData
    {
        public byte[] groundWeights;

        public ChunkGroundData(int groundType)
        {
            // Eight weight channels: groundType picks the one set to the full 255 and the rest
            // stay 0, so groundType must be 0 to 7.
            groundWeights = new byte[8];
            groundWeights[groundType] = 255;
        }
    }

    [Serializable]
    public struct PathPointParameter
    {
        public float banking;
        public float distanceR;
        public float distanceL;
        public float fadeDistanceR;
        public float fadeDistanceL;
        public float blendTerrain;
        public float blendGround;
        public int groundID;
        public bool initialized;

        public Vector3 GetLeftPoint(Vector3 dir)
        {
            // Example: banking 30 and distanceL 4 give dir * 3.46 + up * 2, raising the edge point
            // along the bank.
            float banking_rad = banking * Mathf.Deg2Rad;

            return dir * distanceL * Mathf.Cos(banking_rad) + distanceL * Vector3.up * (Mathf.Sin(banking_rad));
        }

        public Vector3 GetRightPoint(Vector3 dir)
        {
            float banking_rad = -banking * Mathf.Deg2Rad;

            return dir * distanceR * Mathf.Cos(banking_rad) - distanceR * Vector3.up * (Mathf.Sin(banking_rad));
        }

        public Vector3 GetLeftFadePoint(Vector3 dir)
        {
            float banking_rad = banking * Mathf.Deg2Rad;

            // Same as GetLeftPoint, with the fade distance added to the radius.
            return dir * (distanceL + fadeDistanceL) * Mathf.Cos(banking_rad) + (distanceL + fadeDistanceL) * Vector3.up * (Mathf.Sin(banking_rad));
        }

        public Vector3 GetRightFadePoint(Vector3 dir)
        {
            float banking_rad = -banking * Mathf.Deg2Rad;

            return dir * (distanceR + fadeDistanceR) * Mathf.Cos(banking_rad) - (distanceR + fadeDistanceR) * Vector3.up * (Mathf.Sin(banking_rad));
        }

        public override int GetHashCode()
        {
            // Eight int hashes summed in a long cannot overflow, and the modulo brings the result
            // back into int range. initialized is left out.
            long hash = banking.GetHashCode() + distanceR.GetHashCode() - distanceL.GetHashCode() + fadeDistanceR.GetHashCode() - fadeDistanceL.GetHashCode() +
            blendTerrain.GetHashCode() - blendGround.GetHashCode() + groundID.GetHashCode();
            return (int)(hash % int.MaxValue);
        }

        public static void Interpolate(PathPointParameter a, PathPointParameter b, ref PathPointParameter result, float blend)
        {
            // Mathf.Lerp clamps blend to 0..1, so values outside that range return a or b.
            result.banking = Mathf.Lerp(a.banking, b.banking, blend);
            result.distanceR = Mathf.Lerp(a.distanceR, b.distanceR, blend);
            result.distanceL = Mathf.Lerp(a.distanceL, b.distanceL, blend);
            result.fadeDistanceR = Mathf.Lerp(a.fadeDistanceR, b.fadeDistanceR, blend);
            result.fadeDistanceL = Mathf.Lerp(a.fadeDistanceL, b.fadeDistanceL, blend);
            result.blendTerrain = Mathf.Lerp(a.blendTerrain, b.blendTerrain, blend);
            result.blendGround = Mathf.Lerp(a.blendGround, b.blendGround, blend);
            // groundID is an integer, so it snaps: a blend of 0.49 keeps a's id and 0.5 takes b's.
            result.groundID = blend < 0.5f ? a.groundID : b.groundID;
            // Marks the result as filled in, even when it started as a default value.
            result.initialized = true;
        }
    }
}
