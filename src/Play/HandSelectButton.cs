/*
 * Sets the hand picture to the easy, mid or hard sprite matching the shared difficulty, stores
 * this button's type in Game.selectedHand when clicked, and shows its FrameImage child only while
 * this type is the selected hand.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class HandSelectButton : MonoBehaviour
	{
		[SerializeField] private Sprite easy;
		[SerializeField] private Sprite mid;
		[SerializeField] private Sprite hard;
	
		[SerializeField] private HandType type;
		
		
		void Start()
		{
			var handImage = gameObject.Child("HandImage").GetComponent<Image>();
			
			zaldefen.Game.difficult.Subscribe(difficult =>
			{
				switch (difficult)
				{
					case Difficult.Easy:
						handImage.sprite = easy;
						break;
					case Difficult.Mid:
						handImage.sprite = mid;
						break;
					case Difficult.Hard:
						handImage.sprite = hard;
						break;
					default:
						// A difficulty other than the three handled values throws here.
						throw new ArgumentOutOfRangeException(nameof(difficult), difficult, null);
				}
			}).AddTo(this);         
			
			// All hand buttons share selectedHand, so one click updates every button's frame.
			GetComponent<Button>().OnClickAsObservable().Subscribe(_ => { zaldefen.Game.selectedHand.Value = type; }).AddTo(this);
			
			zaldefen.Game.selectedHand.Subscribe(h =>
			{
				gameObject.Child("FrameImage").SetActive(type == h);
			}).AddTo(this);
		}
		       
		
	}
}
