/*
 * Marker attributes with no data that flocking behaviour classes carry and that are read by
 * reflection. RequiresMultipleBoids makes a behaviour return zero force when there are fewer than
 * two boids. The others feed FlockBehaviour's cached requirement flags.
 */
using System;

//-------------------------------------------------------------------------
[AttributeUsage(AttributeTargets.Class)]
public class RequiresBoidDistanceNormalized : Attribute { }

//-------------------------------------------------------------------------
[AttributeUsage(AttributeTargets.Class)]
public class RequiresBoidInRangeCheck : Attribute { }

//-------------------------------------------------------------------------
[AttributeUsage(AttributeTargets.Class)]
public class RequiresFlockCenterDistance : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public class RequiresMultipleBoids : Attribute { }
