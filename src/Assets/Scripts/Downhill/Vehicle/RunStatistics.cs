// What the bike measures during a run (VehicleController.statistics): sums and peaks handed to the StatsTracker through IWheelState,
// each member under the StatisticKey of the same number. Sums: Friction ride time, Radius distance, Travel air distance, Damping ascent,
// Mass descent, Load distance without braking, Angle distance without pedalling, Slip sprint time, Pressure fall height. Peaks: Offset speed,
// Temperature jump distance, Wear crash fall height, Spin crash impact, Height longest distance without braking, Tilt longest distance
// without pedalling.
using UnityEngine;

public class RunStatistics : IWheelState
{
	public float ShiftTime;
	public float RideTime;
	public float Descent;
	public float Ascent;
	public float Distance;
	public float AirDistance;
	public float CoastDistance;
	public float UnbrakedDistance;
	public float TotalFallHeight;

	private float speed;
	private float lastJumpDistance;
	private float crashFallHeight;
	private float crashImpact;
	private float topSpeed;
	private float longestJump;
	private float highestCrashFall;
	private float hardestCrashImpact;
	private float coastStreak;
	private float unbrakedStreak;
	private float longestCoast;
	private float longestUnbraked;

	/// <summary>
	/// Each of these four setters also raises its run peak, so a peak only grows until Reset.
	/// </summary>
	public float Speed
	{
		get { return speed; }
		set { speed = value; topSpeed = Mathf.Max(topSpeed, value); }
	}

	public float LastJumpDistance
	{
		get { return lastJumpDistance; }
		set { lastJumpDistance = value; longestJump = Mathf.Max(longestJump, value); }
	}

	public float CrashFallHeight
	{
		get { return crashFallHeight; }
		set { crashFallHeight = value; highestCrashFall = Mathf.Max(highestCrashFall, value); }
	}

	public float CrashImpact
	{
		get { return crashImpact; }
		set { crashImpact = value; hardestCrashImpact = Mathf.Max(hardestCrashImpact, value); }
	}

	public float Friction { get { return RideTime; } }
	public float Radius { get { return Distance; } }
	public float Travel { get { return AirDistance; } }
	public float Damping { get { return Ascent; } }
	public float Mass { get { return Descent; } }
	public float Load { get { return UnbrakedDistance; } }
	public float Angle { get { return CoastDistance; } }
	public float Slip { get { return ShiftTime; } }
	public float Pressure { get { return TotalFallHeight; } }
	public float Offset { get { return topSpeed; } }
	public float Temperature { get { return longestJump; } }
	public float Wear { get { return highestCrashFall; } }
	public float Spin { get { return hardestCrashImpact; } }
	public float Height { get { return longestUnbraked; } }
	public float Tilt { get { return longestCoast; } }

	// Pedalling ends a stretch without pedalling.
	public void CountThrottle()
	{
		coastStreak = 0f;
	}

	// Braking ends a stretch without braking.
	public void CountBrake()
	{
		unbrakedStreak = 0f;
	}

	/// <summary>
	/// The streak adds up until CountThrottle clears it, and its peak is kept as it grows.
	/// </summary>
	public void AddCoasting(float distance)
	{
		coastStreak += distance;
		longestCoast = Mathf.Max(longestCoast, coastStreak);
	}

	/// <summary>
	/// The streak adds up until CountBrake clears it, and its peak is kept as it grows.
	/// </summary>
	public void AddUnbraked(float distance)
	{
		unbrakedStreak += distance;
		longestUnbraked = Mathf.Max(longestUnbraked, unbrakedStreak);
	}

	// The tracker has taken the values: start counting afresh; a stretch without braking or pedalling runs on past a section's end.
	public void Apply()
	{
		// The peaks restart from zero but the running streaks carry over. A new section's longest
		// stretch can therefore include distance ridden before the section began.
		float coast = coastStreak, unbraked = unbrakedStreak;
		Reset();
		coastStreak = coast;
		unbrakedStreak = unbraked;
	}

	public void Reset()
	{
		// This clears the running streaks as well, unlike Apply. VehicleController.Reset calls it.
		ShiftTime = RideTime = Descent = Ascent = Distance = AirDistance = CoastDistance = UnbrakedDistance = TotalFallHeight = 0f;
		speed = lastJumpDistance = crashFallHeight = crashImpact = 0f;
		topSpeed = longestJump = highestCrashFall = hardestCrashImpact = 0f;
		coastStreak = unbrakedStreak = longestCoast = longestUnbraked = 0f;
	}
}
