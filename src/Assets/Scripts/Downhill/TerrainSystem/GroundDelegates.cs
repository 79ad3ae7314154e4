/*
 * Delegate shapes: a blend of two floats by t, a weighted blend of chunk ground data at an x, y
 * point, and a formula over four floats.
 */
using Pelnevia.Downhill.TerrainSystem.Data;

public delegate float ValueBlend(float from, float to, float t);

public delegate ChunkGroundData GroundDataBlend(ChunkGroundData data, float x, float y, float weight);

public delegate float FloatFormula(float a, float b, float c, float d);
