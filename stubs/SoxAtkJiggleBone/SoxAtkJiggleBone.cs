// Stand-in for the Sox Animation Toolkit's SoxAtkJiggleBone (the toolkit is not on these machines): no spring is simulated, so resetting it has nothing to undo.
using UnityEngine;

public class SoxAtkJiggleBone : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
