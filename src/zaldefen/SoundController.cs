/*
 * Plays named sound effects from a persistent singleton that holds one AudioSource per assigned
 * clip, and stores a global mute flag under "sound_mute". Awake keeps the first instance, builds
 * the sources, and subscribes to Game.state. The countdown sound pauses on Pause or HealthWasted
 * and resumes on Resume or AdsRewarded. Muting sets source volumes to 0 instead of stopping them.
 * Play skips work while muted, but PlayNotPlaying and Stop do not check the flag.
 */
using zaldefen;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace zaldefen
{

    public class SoundController : MonoBehaviour
    {
        public const string Countdown = "ui_countdown";

        public static SoundController Instance;
        public List<AudioSource> src;
        public List<AudioClip> clip;

        public bool muteSound
        {
            get
            {
                // Every read reapplies the stored state to all sources through Mute, and a missing
                // key is stored as "False".
                if (PlayerPrefs.HasKey("sound_mute"))
                {
                    string name = PlayerPrefs.GetString("sound_mute");
                    bool val = bool.Parse(name);
                    Mute(val);
                    return val;
                }
                else
                {
                    PlayerPrefs.SetString("sound_mute", false.ToString());
                    Mute(false);
                    return false;
                }
            }
            set
            {
                PlayerPrefs.SetString("sound_mute", value.ToString());

                Mute(value);
            }
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                init();
                // Applies the saved mute state to the sources that init just created.
                Mute(muteSound);
            }
            else
            {

                Destroy(gameObject);
            }
        }
        private void init()
        {
            Game.state
                .Where(st=>st==State.Pause ||
                        st == State.HealthWasted)
                .Subscribe(_ => PauseCountdown())
                .AddTo(this);

            Game.state
                .Where(st => st == State.Resume ||
                        st == State.AdsRewarded)
                .Subscribe(_ => UnPauseCountdown())
                .AddTo(this);

            // Null clips are skipped, and each new source is appended to src, after any sources
            // already listed there.
            foreach (AudioClip cli in clip.Where(cli => cli != null))
            {
                AudioSource a = gameObject.AddComponent<AudioSource>();
                a.playOnAwake = false;
                a.clip = cli;
                src.Add(a);
            }
        }

        void PauseCountdown() { 
            if (Instance.muteSound)
            {
                return;
            }

            // A missing countdown source is logged as an error, whereas Play below returns
            // silently for an unknown name.
            AudioSource s = MyUtils.GetElementAtName(src,Countdown);
            if (s == null)
            {
                Debug.LogError("Nullable src at SoundController");
                return;
            }

            s.Pause();
        }

        void UnPauseCountdown()
        {
            if (Instance.muteSound)
            {
                return;
            }

            AudioSource s = MyUtils.GetElementAtName(src, Countdown);
            if (s == null)
            {
                Debug.LogError("Nullable src at SoundController");
                return;
            }

            s.UnPause();
        }

        public void Play(string name, bool isloop = false)
        {
            if (Instance.muteSound)
            {
                return;
            }
            AudioSource s = MyUtils.GetElementAtName(src,name);
            if (s == null)
            {
                return;
            }

            // loop is set on every call, so one Play with looping stays looping only until the
            // next Play of that name asks otherwise.
            s.loop = isloop;
            s.Play();
        }
        public void PlayNotPlaying (string name, bool isloop = false)
        {
            AudioSource thisSour = MyUtils.GetElementAtName(src, name);
            if (thisSour == null)
            {
                return;
            }

            thisSour.loop = isloop;

            // A sound that is already playing is not restarted, so repeated calls do not cut it
            // off.
            if (!thisSour.isPlaying)
            {
                thisSour.Play();
            }
        }


        public void Stop(string name)
        {
            AudioSource s = MyUtils.GetElementAtName(src, name);
            if (s == null)
            {
                return;
            }

            s.Stop();
        }

        public void Mute(bool isMute)
        {
            foreach (AudioSource s in src.Where(s => s != null))
            {
                s.volume = isMute ? 0 : 1;
            }
        }

        public void AllStop()
        {
            foreach (AudioSource s in src.Where(s => s != null))
            {
                s.Stop();
            }
        }
        public void AllStopNitThis(string clipName)
        {
            foreach (AudioSource s in src.Where(s => s != null))
            {
                // Sources whose clip name equals clipName keep playing; every other source is
                // stopped.
                if (s.clip.name != clipName)
                {
                    s.Stop();

                }
            }
        }
    }
}
