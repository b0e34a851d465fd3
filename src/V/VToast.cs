using UnityEngine;
using UnityEngine.UI;

namespace V
{
    /// <summary>
    /// Persistent singleton that shows a message for toastShowTime, then fades it over toastFadeTime.
    /// It counts unscaled time, so a toast also runs while the game is paused.
    /// </summary>
    public class VToast : MonoBehaviour
    {
        private static VToast inst;
        public Play.Settings settings;
        public Text text;
        private float shown;

        private void Awake()
        {
            if (inst == null)
            {
                inst = this;
                DontDestroyOnLoad(gameObject);
                text.gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public static void Show(string message)
        {
            inst.text.text = message;
            inst.shown = 0;
            inst.text.gameObject.SetActive(true);
        }

        private void Update()
        {
            if (!text.gameObject.activeSelf)
            {
                return;
            }

            shown += Time.unscaledDeltaTime;
            float fade = (shown - settings.toastShowTime) / settings.toastFadeTime;
            Color c = text.color;
            c.a = fade > 0 ? 1 - fade : 1;
            text.color = c;
            if (fade >= 1)
            {
                text.gameObject.SetActive(false);
            }
        }
    }
}
