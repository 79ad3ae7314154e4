// What a rider or a trigger learns about an impact (its members come with the vehicle and trigger code).
public struct ImpactInfo
{
}
