/*
 * Turns Button clicks into one static stream of Id values, and Clicks filters that stream for a
 * single Id. Awake caches the button and its click observable before Start runs, so subclasses can
 * use click after they call base Start. Each click plays a sound unless its Id is in mutes, and
 * then publishes the Id on clicks.
 */
using System;
using System.Collections.Generic;
using zaldefen;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Rx {
    [RequireComponent(typeof(Button))]
    public class RxButton : MonoBehaviour {
        /// <summary>
        /// Maps Ids to shared Game toggles, which RxSwitchButton flips.
        /// </summary>
        protected static readonly Dictionary<Id, BoolReactiveProperty> properties = new Dictionary<Id, BoolReactiveProperty> {
            {
                Id.Move,
                Game.move
            },
            {
                Id.Timer,
                Game.timer
            }
        };

        private static readonly List<Id> mutes = new List<Id> {
            Id.Settings,
            Id.BuyHealth
        };

        [SerializeField]
        protected Id id;

        protected Button button;
        protected IObservable<Unit> click;
        public static readonly Subject<Id> clicks = new Subject<Id>();

        public static IObservable<Unit> Clicks(Id id) {
            return clicks.Where(clickId => clickId == id).AsUnitObservable();
        }

        private void Awake() {
            button = GetComponent<Button>();
            click = button.OnClickAsObservable();
        }

        protected virtual void Start() {
            click.Subscribe(_ => {
                if (!mutes.Contains(id)) {
                    SoundController.Instance.Play("click", false);
                }
                clicks.OnNext(id);
            }).AddTo(this);
        }
    }
}
