/*
 * Runs a loop of six target zones sharing static subjects: Next picks a random zone and shows it,
 * a press on a shown zone publishes its position on hit, and the matching instance hides the last
 * shown zone, whose shrink tween calls Next again. Instances start hidden and unclickable, and
 * their subscriptions end when they are disabled.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	public class FingersZone : MonoBehaviour, IPointerDownHandler
	{
		public enum Zone { Zone1, Zone2, Zone3, Zone4, Zone5, Zone6 }

		public struct ZoneHit
		{
			public Vector2 coor;
			public Zone zone;
		}
		
		public static readonly Subject<ZoneHit> hit = new Subject<ZoneHit>(); 
		
		private static readonly Subject<Zone> show = new Subject<Zone>();
		private static readonly Subject<Zone> hide = new Subject<Zone>();       
		
		/// <summary>
		/// All six enum values, indexed at random by Next.
		/// </summary>
		static readonly Array zones = Enum.GetValues(typeof(Zone));
		static Zone lastZone;
		
		[SerializeField] private Zone zone;

		public static void Next()
		{
			// Range(0, 6) gives 0 to 5, so each zone is possible and the same zone can come up
			// twice running.
			var z = (Zone) zones.GetValue(UnityEngine.Random.Range(0, zones.Length));
			lastZone = z;
			show.OnNext(z);
		}
		
		public static void ReplayLastZone()
		{      
			show.OnNext(lastZone);
		}                         
        
		void Awake()
		{
			// Scaled to zero with raycasts off, a zone cannot be pressed until show reaches it.
			GetComponent<RectTransform>().localScale = Vector3.zero;
			GetComponent<Image>().raycastTarget = false;
                        
			hide.TakeUntilDisable(this).Where(z => z == zone).Subscribe(z =>
			{
				// Raycasts go off as the shrink starts, so presses during the 0.1 s tween are
				// ignored; finishing the tween starts the next round.
				GetComponent<RectTransform>().DOScale(Vector3.zero, 0.1f).OnStart(() => { GetComponent<Image>().raycastTarget = false; }).OnComplete(Next);
			}).AddTo(this);                        
			
			show.TakeUntilDisable(this).Where(z => z == zone).Subscribe(z =>
			{
				// The zone becomes pressable only after it has fully grown.
				GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f).OnComplete(() => { GetComponent<Image>().raycastTarget = true; });
			}).AddTo(this);     
			
			
			hit.TakeUntilDisable(this).Where(hz => hz.zone == zone).Subscribe(_ =>
			{
				// Hides lastZone rather than this instance's zone.
				hide.OnNext(lastZone);
			}).AddTo(this);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			hit.OnNext(new ZoneHit{coor = eventData.position, zone=zone});
		}
	}
}
