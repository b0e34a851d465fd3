/*
 * Holds tunable game values in an asset made through the Settings create menu; Timer reads
 * timerDuration, UI reads healthPrice and healthLimit.
 */
using UnityEngine;

namespace Play
{
	[CreateAssetMenu(menuName = "Settings", fileName = "Settings.asset")]
	public class Settings : ScriptableObject
	{
		public int healthPrice;
		public int healthLimit;
		public long timerDuration;
		public float moveDuration;
		public float moveAngel;
		public int rewardedLifes;
		public float toastShowTime;
		public float toastFadeTime;
	}
}
