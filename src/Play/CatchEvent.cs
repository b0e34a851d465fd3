/*
 * Catches presses on this object, announces the first one on startTween, then replays that press
 * to the UI object below it each time Game.hit fires, until sequenceComplete ends a round.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	public class CatchEvent : MonoBehaviour, IPointerDownHandler
	{
		public static readonly Subject<PointerEventData> startTween = new Subject<PointerEventData>();
		
		private readonly Subject<PointerEventData> events = new Subject<PointerEventData>();
		
		public void OnPointerDown(PointerEventData eventData)
		{
			events.OnNext(eventData);	            
		}

		void Start()
		{
			var raycaster = FindObjectOfType<GraphicRaycaster>();
			// First keeps only the opening press, CombineLatest re-emits it for every Game.hit
			// value until sequenceComplete, and RepeatSafe resubscribes so the next press starts a
			// fresh round.
			events.First().Do(e => startTween.OnNext(e)).CombineLatest(zaldefen.Game.hit.TakeUntil(zaldefen.Game.sequenceComplete), (e, _) => e).RepeatSafe().Subscribe(eventData =>
			{				
				
				var results = new System.Collections.Generic.List<RaycastResult>();
				raycaster.Raycast(eventData, results);
					
				// The first raycast hit is skipped and the press goes to the second, so nothing is
				// forwarded unless at least two graphics are hit.
				if (results.Count >= 2)
				{						
					ExecuteEvents.Execute(results[1].gameObject, eventData, ExecuteEvents.pointerDownHandler);		
				}
				
				
			}).AddTo(this);
		}
	}
}
