/*
 * Toggles the global sound mute from a button and shows the matching sprite. Start polls every
 * 0.05 seconds until SoundController.Instance exists, then sets the sprite and attaches the click
 * handler, so clicks before that do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class sMuteButton : MonoBehaviour
{
    public Sprite SoundMute;
    public Sprite SoundNotMute;


    IEnumerator coroStart()
    {
        
        while (zaldefen.SoundController.Instance == null)
        {
            yield return new WaitForSeconds(0.05f);
        }
        StartThis();
    }
    private void Start()
    {
        StartCoroutine(coroStart());
    }

    void StartThis()
    {
        GetComponent<Image>().sprite = zaldefen.SoundController.Instance.muteSound ? SoundMute : SoundNotMute;
        GetComponent<Button>().onClick.AddListener(
          ()=>
          {
              setSpSound();
          } );
    }

    private void setSpSound()
    {
        zaldefen.SoundController.Instance.muteSound = !zaldefen.SoundController.Instance.muteSound;

        GetComponent<Image>().sprite = zaldefen.SoundController.Instance.muteSound ? SoundMute : SoundNotMute;

    }
    
    private void Update()
    {
    }
}
