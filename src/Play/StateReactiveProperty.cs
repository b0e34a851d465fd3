/*
 * A non-generic subclass lets Unity serialize a ReactiveProperty of zaldefen.State.
 */
using System;
using UniRx;

namespace Play
{
	[Serializable]
	public class StateReactiveProperty : ReactiveProperty<zaldefen.State>
	{
		public StateReactiveProperty() {}
		public StateReactiveProperty(zaldefen.State initialValue) : base(initialValue) {}
	}
}
