/*
 * Keeps one ad component alive across scenes and shows a rewarded Unity Ads placement for a
 * SelectorInfo. It unlocks the selector when the viewer finishes the video, and shows a localized
 * error toast when the ad fails or isn't ready. Two private helpers add popup scores with a coin
 * sound and pause game time while an ad plays.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

namespace zaldefen
{
    public class ShowUnityAd : MonoBehaviour
    {
        public bool UnityTestMode;

        public static bool isInternetConnected = false;

        [TextArea]
        public string description = "Параметры для UnityAdS";

        public string ZoneID = "rewardedVideo";

        private string tempUnlockObject;

        public static ShowUnityAd inst;

        /// <summary>
        /// The first instance becomes inst and survives scene loads; any later copy destroys its
        /// own GameObject, so only one remains.
        /// </summary>
        private void Awake()
        {
            if (inst == null)
            {
                inst = this;
                DontDestroyOnLoad(gameObject);
            } else
            {
                Destroy(gameObject);
            }
        }

        public void ShowAd(SelectorInfo selectorEnter)
        {
            // An empty ZoneID is turned into null before it is passed to IsReady and Show.
            if (string.Equals(ZoneID, string.Empty))
            {
                ZoneID = null;
            }

            var options = new ShowOptions();
            // Runs after the ad closes: Skipped does nothing, Finished clears isLock and calls
            // Unlock, and any other value throws.
            options.resultCallback += result => {
                switch (result)
                {
                    case ShowResult.Failed:
                        V.VToast.Show(Localization.inst.GetString("ErrAds"));
                        break;
                    case ShowResult.Skipped:
                        break;
                    case ShowResult.Finished:
                        selectorEnter.isLock = false;
                        selectorEnter.Unlock();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("result", result, null);
                }
            };

            if (Advertisement.IsReady(ZoneID))
                Advertisement.Show(ZoneID, options);
            else
            {
                V.VToast.Show(Localization.inst.GetString("ErrAds"));
            }

            // In the editor the selector is unlocked right away, whatever the readiness or result,
            // so a Finished callback can unlock it a second time.
            if (Application.isEditor)
            {
                selectorEnter.isLock = false;
                selectorEnter.Unlock();
            }
        }

        private void ADSSetParams()
        {
            GlobalStats.GlobalObserver.inst.Scores += GlobalStats.GlobalObserver.inst.addScoresInPopup;
            SoundController.Instance.Play("coins", false);
        }

        private IEnumerator WaitForAd()
        {
            // Saves the time scale and sets it to 0, waits one frame so isShowing can update, then
            // polls each frame; a scale of 1 goes to 0 during the ad and back to 1 afterwards.
            var currentTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            yield return null;
            while (Advertisement.isShowing)
            {
                yield return null;
            }
            Time.timeScale = currentTimeScale;
        }
    }
}
