/*
 * Shows a countdown while Game.timer is true, plays a sound at five seconds left, fires complete
 * when it reaches zero, and hides the object while the timer is off.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class Timer: MonoBehaviour
	{		
		[SerializeField] private Settings settings;
		
		public static readonly Subject<Unit> complete = new Subject<Unit>();

		private static BoolReactiveProperty enable; 
		
		void Awake()
		{
			// Restart reads this static field, so it must not be called before Awake.
			enable = zaldefen.Game.timer;
		}

		void Start()
		{
			var text = GetComponentInChildren<Text>();
			
			// Each true value starts a new countdown and Switch drops the old one; with
			// timerDuration 60 it shows 1:00 at once, 0:59 a second later, down to 0:00 after 60
			// s, which is 61 values before completing.
			enable.Where(isTimer => isTimer).Select(_ =>
						                                   Observable.Interval(TimeSpan.FromSeconds(1))
						                                          .Select(tick => settings.timerDuration - (tick = tick + 1))
						                                          .Do(tick =>
						                                          {
							                                          // Compares seconds remaining, not elapsed.
							                                          if (tick == 5)
							                                          {
								                                          zaldefen.SoundController.Instance.Play("ui_countdown", false);
							                                          }

						                                          })
						                                          .StartWith(settings.timerDuration)
						                                          .Take((int)settings.timerDuration + 1)
						                                          .DoOnCompleted(() => { complete.OnNext(Unit.Default); })
						                                          .TakeUntil(enable.Where(isTimer => !isTimer).Do(__ => zaldefen.SoundController.Instance.Stop("ui_countdown")))
						                                          
						                                          .Select(tick =>
						                                          {
							                                          var m = TimeSpan.FromSeconds(tick); 
							                                          // Minutes without padding, seconds padded to two
							                                          // digits, as in 2:05.
							                                          return $"{m.Minutes:D1}:{m.Seconds:D2}";
						                                          })).Switch().SubscribeToText(text).AddTo(this);
			
		  // The object stays active only while the timer is on.
		  enable.Subscribe(gameObject.SetActive).AddTo(this);
			
		}

		public static void Restart()
		{
			// Forcing the notification restarts the countdown even when the timer is already on.
			enable.SetValueAndForceNotify(true);
		}

	}
}
