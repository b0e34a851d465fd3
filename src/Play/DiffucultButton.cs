/*
 * Clicking sets the shared Game.difficult to this button's level, and the button shows the
 * selected sprite when the shared value equals its level and the idle sprite otherwise.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public class DiffucultButton : MonoBehaviour
	{
		[SerializeField] private Sprite selected;
		[SerializeField] private Sprite idle;
		
		[SerializeField] private Difficult difficult;
	
		void Start()
		{
			GetComponent<Button>().OnClickAsObservable().Subscribe(_ => { zaldefen.Game.difficult.Value = difficult; }).AddTo(this);
			
			zaldefen.Game.difficult.Subscribe(newDifficult => { GetComponent<Button>().image.sprite = newDifficult == difficult ? selected : idle; }).AddTo(this);
			
		}
	}
}
