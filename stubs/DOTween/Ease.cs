// Stand-in for DOTween's Ease (DOTween is not on these machines): the eases the game names.
namespace DG.Tweening
{
	public enum Ease
	{
		Linear = 1,
		OutQuad = 6,
		InOutCubic = 10,
		OutQuart = 12,
		InExpo = 17,
		OutExpo = 18,
		OutBack = 27
	}
}
