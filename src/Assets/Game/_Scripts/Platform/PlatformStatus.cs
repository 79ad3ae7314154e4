// State of a platform service (e.g. the coupon mail service).
public enum PlatformStatus
{
	UNAVAILABLE,
	READY,
}
