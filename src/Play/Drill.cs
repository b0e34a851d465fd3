/*
 * Animates a drill by flipping the controller and drill images between two frames every interval
 * seconds, and serves a random shavings sprite on request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Play
{
	public class Drill : MonoBehaviour
	{
		
		
		[SerializeField] private Sprite[] controllers;
		[SerializeField] private Sprite[] drills;
		[SerializeField] private Sprite[] shavings;
		[SerializeField] private Image controller;
		[SerializeField] private Image drill;
		[SerializeField] private float interval;
		
		/// <summary>
		/// The int overload of Random.Range excludes the upper bound, so every shavings index can
		/// be picked.
		/// </summary>
		public Sprite shaving => shavings[UnityEngine.Random.Range(0, shavings.Length)];
		
		void Start()
		{
			
			// The counter runs 1, 2, 3… and maps to frames 1, 0, 1…; Share keeps a single timer so
			// both images flip together.
			var state = Observable.Interval(TimeSpan.FromSeconds(interval)).Scan(0L, (acc, a) => acc+=1).Select(i => i % 2 == 0 ? 0 : 1).Share();			
			
			state.Subscribe(i => controller.sprite = controllers[i]).AddTo(this);
			state.Subscribe(i => drill.sprite = drills[i]).AddTo(this);
			
		}
	}
}
