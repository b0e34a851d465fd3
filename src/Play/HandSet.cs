using System;
using UnityEngine;

namespace Play
{
	public enum HandType { WomenTatoo, Women, Men }

	public enum Difficult { Easy, Mid, Hard }

	/// <summary>
	/// The hand prefab for one hand type and difficulty.
	/// </summary>
	[Serializable]
	public class HandSet
	{
		public HandType handType;
		public Difficult diff;
		public GameObject prefab;
	}
}
