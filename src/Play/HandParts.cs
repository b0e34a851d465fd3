/*
 * In the editor, draws a red wire sphere of radius 1 at each child RectTransform of this object.
 */
using System.Linq;
using UnityEngine;

namespace Play
{
		public class HandParts : MonoBehaviour
	{
		public enum Part { Hand, Wrist, Little, Ring, Middle, Fore, Thumb }		
	  
		[SerializeField] private Part part;			

		private void OnDrawGizmos()
		{
			// GetComponentsInChildren includes this object's own transform, so it is filtered out.
			var bandages = GetComponentsInChildren<RectTransform>().Where(b => b.gameObject != gameObject).ToList();

			Gizmos.color = Color.red;
			bandages.ToList().ForEach(b =>
			{
				Gizmos.DrawWireSphere(b.position, 1);
			});
		}
	}
}
