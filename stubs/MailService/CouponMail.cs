// Stand-in for the coupon mail service that the game asks about its promotion coupon (an outside service,
// not on these machines): not connected and no coupon sent, unless a test's own call says otherwise.
namespace MailService
{
	public static class CouponMail
	{
		public static bool IsConnected { get; private set; }
		public static bool IsCouponSent { get; private set; }

		// Stand-in only: a test sets what the service answers.
		public static void SetAnswers(bool connected, bool couponSent)
		{
			IsConnected = connected;
			IsCouponSent = couponSent;
		}
	}
}
