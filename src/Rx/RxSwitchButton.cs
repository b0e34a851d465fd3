/*
 * A button that flips a shared Game toggle on each click and shows the matching on or off sprite.
 */
using System;
using zaldefen;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Rx {
    public sealed class RxSwitchButton : RxButton {
        [SerializeField]
        private Sprite on;

        [SerializeField]
        private Sprite off;

        private BoolReactiveProperty switchProperty;

        protected override void Start() {
            base.Start();
            // An Id with no entry in properties behaves as a plain RxButton.
            if (!properties.TryGetValue(id, out switchProperty)) {
                return;
            }
            click.Subscribe(_ => switchProperty.Value = !switchProperty.Value).AddTo(this);
            // The property sends its current value when subscribed, so the sprite is correct from
            // the start.
            switchProperty.Subscribe(_ => button.image.sprite = switchProperty.Value ? on : off).AddTo(this);
        }
    }
}
