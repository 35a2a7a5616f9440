// Stand-in for the Thinksquirrel camera-shake asset: a shake runs its number of shakes, one a
// frame, and can be cancelled. The camera is not moved.
using UnityEngine;

namespace Thinksquirrel.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType
		{
			CameraMatrix,
			LocalPosition
		}

		private int shakesLeft;

		public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale)
		{
			shakesLeft = numberOfShakes;
		}

		public bool IsShaking()
		{
			return shakesLeft > 0;
		}

		public void CancelShake()
		{
			shakesLeft = 0;
		}

		void Update()
		{
			if (shakesLeft > 0)
				shakesLeft--;
		}
	}
}
