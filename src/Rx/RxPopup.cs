/*
 * Shows a prompt that offers a rewarded Unity Ads video and reports the outcome on getResult.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using V;

namespace Rx {
    public class RxPopup : MonoBehaviour {
        public Text messageText;
        private const string placementId = "rewardedVideo";
        public readonly Subject<ShowResult> getResult = new Subject<ShowResult>();

        public void init() {
            // Any other system language keeps the text that messageText already has.
            if (Application.systemLanguage != SystemLanguage.Russian) {
                return;
            }

            messageText.text = "Открыть новый элемент за просмотр рекламы?";
        }

        public void OnClosePopupButton() {
            zaldefen.SoundController.Instance.Play("click", false);
            // Closing sends Skipped, so subscribers always get a result.
            getResult.OnNext(ShowResult.Skipped);
            gameObject.SetActive(false);
        }

        public void OnOkPopupButton() {
            zaldefen.SoundController.Instance.Play("click", false);
            // If an ad is ready, the result comes later through the ad callback. Otherwise Failed
            // is sent at once and an error toast is shown. The popup hides right away in both
            // cases.
            if (Advertisement.IsReady(placementId)) {
                var options = new ShowOptions {
                    resultCallback = getResult.OnNext
                };
                Advertisement.Show(placementId, options);
            }
            else {
                getResult.OnNext(ShowResult.Failed);
                VToast.Show(Localization.inst.GetString("ErrAds"));
            }
            gameObject.SetActive(false);
        }
    }
}
