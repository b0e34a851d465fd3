/*
 * Drives a panel's sound, vibration and buy-health buttons: it toggles mute states, swaps button
 * sprites and spends score on health. Sound mute lives in SoundController, and vibration mute
 * lives in PlayerPrefs under "vibro_mute". Instance points to the most recently awoken copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundAndVibroControl : MonoBehaviour
{
    public static SoundAndVibroControl Instance;
    public AudioSource src;
    public Button vibro;
    public Button sound;
    public Button health;
    public Sprite SoundMute;
    public Sprite SoundNotMute;
    public Sprite VibroMute;
    public Sprite VibroNotMute;



    public Text healthPrice;
    public void AddHealth()
    {
        zaldefen.SoundController.Instance.Play("click");
        // The price is cast to int, dropping any fraction; for example, 12.7 becomes 12.
        int thisPrice = (int)GlobalStats.GlobalObserver.inst.getCoast(GlobalStats.coastType.health);
        if (GlobalStats.GlobalObserver.inst.Scores >= thisPrice)
        {
            // A purchase needs both enough Scores and health below healthLimit; otherwise only the
            // click sound plays.
            if (zaldefen.Game.instance.health.Value < GlobalStats.GlobalObserver.inst.healthLimit)
            {
                // Affordability is checked against GlobalObserver's Scores, while the cost is
                // taken from Game's score.
                zaldefen.Game.instance.score.Value -= thisPrice;
                zaldefen.Game.instance.health.Value += 1;
                zaldefen.SoundController.Instance.Play("recover");
            }
        }
    }


    /// <summary>
    /// Reading this property also sets the vibro button sprite, and when the key is missing it
    /// stores "False".
    /// </summary>
    public bool muteVibro
    {
        get
        {
            if (PlayerPrefs.HasKey("vibro_mute"))
            {
                string name = PlayerPrefs.GetString("vibro_mute");
                bool val = bool.Parse(name);
                setSpVibro(val);
                return val;
            }
            else
            {
                PlayerPrefs.SetString("vibro_mute", false.ToString());
                setSpVibro(false);
                return false;
            }
        }
        set
        {
            setSpVibro(value);
            PlayerPrefs.SetString("vibro_mute", value.ToString());
        }
    }

    private void setSpVibro(bool isMute)
    {
        vibro.GetComponent<Image>().sprite = isMute ? VibroMute : VibroNotMute;
    }
    private void setSpSound(bool isMute)
    {
        // Sets this panel's own AudioSource to volume 0 or 1 alongside SoundController's sources.
        src.volume = isMute ? 0 : 1;
        sound.GetComponent<Image>().sprite = isMute ? SoundMute : SoundNotMute;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        setSpSound(zaldefen.SoundController.Instance.muteSound);

        // Reading muteVibro sets the vibro button sprite to the saved state.
        bool a = muteVibro;
        
        if (health != null)
        {
            health.onClick.AddListener(
          () =>
          {
              AddHealth();
          });
        }
        vibro.onClick.AddListener(
          () =>
          {
              zaldefen.SoundController.Instance.Play("click");
              muteVibro = !muteVibro;
          });

        sound.onClick.AddListener(
          () =>
          {
              zaldefen.SoundController.Instance.Play("click");
              // Assigning muteSound saves the flag and sets every SoundController source's volume;
              // the click above plays before the toggle.
              zaldefen.SoundController.Instance.muteSound = !zaldefen.SoundController.Instance.muteSound;
              setSpSound(zaldefen.SoundController.Instance.muteSound);
          });


        // healthPrice is used without a null check, unlike health, so it must be assigned.
        healthPrice.text = GlobalStats.GlobalObserver.inst.getCoast(GlobalStats.coastType.health).ToString();
    }

    private void Update()
    {
    }

}
