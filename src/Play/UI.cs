/*
 * Handles the BuyHealth button, trading score for health under a limit and giving feedback sounds
 * or a toast when the purchase cannot go ahead.
 */
using UniRx;
using UnityEngine;

namespace Play
{
	public class UI : MonoBehaviour
	{
		[SerializeField] private Settings settings; 
		
		void Start()
		{
			Rx.RxButton.Clicks(Rx.Id.BuyHealth).Subscribe(_ =>
			{
				// With price 100 and limit 3, score 150 and health 2 become score 50 and health 3;
				// a further press only plays a click.
				if (zaldefen.Game.Score >= settings.healthPrice)
				{
					if (zaldefen.Game.Health < settings.healthLimit)
					{
						zaldefen.Game.Score -= settings.healthPrice;
						zaldefen.Game.Health++;
						zaldefen.SoundController.Instance.Play("recover", false);
					}
					else
					{
						zaldefen.SoundController.Instance.Play("click", false);
					}
				}
				else
				{
					zaldefen.SoundController.Instance.Play("click", false);
					// Only a shortage of score shows the toast; being at the health limit just
					// clicks.
					V.VToast.Show(Localization.inst.GetString("toast_health"));
				}
				
			}).AddTo(this);
		}
	}
}
