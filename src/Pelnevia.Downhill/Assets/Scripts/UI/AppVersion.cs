// The game's version numbers and version text, defined here only.
using UnityEngine;

public class AppVersion : MonoBehaviour
{
	private const int Major = 1;
	private const int Minor = 0;
	private const int Patch = 0;

	public void Initialize(string socialGameID)
	{
	}

	public static int MajorVersion()
	{
		return Major;
	}

	public static int MinorVersion()
	{
		return Minor;
	}

	public static int PatchLevel()
	{
		return Patch;
	}

	public static string GetCurrentVersionString()
	{
		return Major + "." + Minor + "." + Patch;
	}

	// The coupon mail service answers whether it is connected and whether the coupon was mailed.
	public static PlatformStatus GetMailStatus()
	{
		return MailService.CouponMail.IsConnected ? PlatformStatus.READY : PlatformStatus.UNAVAILABLE;
	}

	public static bool HasCouponCodeBeenSent()
	{
		return MailService.CouponMail.IsCouponSent;
	}

	public static string GetCouponMailURL()
	{
		return UrlResolver.Resolve("http://coupon.example/coupon");
	}
}
