/*
 * Broadcasts presses on the hand through the static hit subject; after InitBandages, each press
 * reveals the tagged bandage nearest to it on screen with a shake.
 */
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Play
{
	public class Hand : MonoBehaviour, IPointerDownHandler
	{
		public static readonly Subject<PointerEventData> hit = new Subject<PointerEventData>();

		private static readonly float time = 0.5f;
		private static readonly Vector3 strenght = Vector3.one * 0.5f;
		private static readonly int vibrato = 5;
		private static readonly float randomness = 10f;
		
		private void ImposeBandage(RectTransform b)
		{
			// Moving it to first sibling draws it beneath its later siblings.
			b.SetAsFirstSibling();     
			b.DOShakeScale(time, strenght, vibrato, randomness);
			b.gameObject.SetActive(true);
		}

		/// <summary>
		/// Each call adds one more subscription to hit, so it should run once; all bandages start
		/// hidden.
		/// </summary>
		public void InitBandages()
		{
			var bandages = GameObject.FindGameObjectsWithTag("Bandage").Select(go => go.GetComponent<RectTransform>()).ToList();

			bandages.ForEach(b => b.gameObject.SetActive(false));
			
			var cam = Camera.main;
			// Measures the distance in screen pixels between the press and each bandage projected
			// through the main camera, keeping the smallest.
			hit.Select(e =>
			{
				var bandage = bandages.First();
				var min = Vector2.Distance(cam.WorldToScreenPoint(bandage.position), e.position);
				bandages.Skip(1).ToList().ForEach(b =>
				{
					var d = Vector2.Distance(cam.WorldToScreenPoint(b.position), e.position);
					// A strict comparison keeps the earlier bandage on ties; bandages already
					// shown stay candidates and are shaken again.
					if (d >= min)
						return;
					min = d;
					bandage = b;
				});
				return bandage;
			}).Subscribe(ImposeBandage).AddTo(this);
										
			
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			hit.OnNext(eventData);
		}
	}
}
