/*
 * Takes a screenshot and passes it to Share.inst together with a localized message that includes
 * the score. Either button first hides every object in listobj and then starts CreateTexture.
 * CreateTexture reads the screen pixels into tex, turns the objects back on and then shares. The
 * hidden objects therefore appear on screen again but not in the image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GlobalStats;

public class BtnShare : MonoBehaviour
{
    public Texture2D tex;
    public List<GameObject> listobj;
    public Button ShareButton;
    public Button gameEndedShareButton;
    // Use this for initialization
    void Start()
    {
        if (ShareButton != null)
        {
            ShareButton.onClick.AddListener(() =>
            {
                zaldefen.SoundController.Instance.Play("click", false);
                foreach (GameObject g in listobj)
                {
                    g.SetActive(false);
                }
                StartCoroutine(CreateTexture());
            });
        }

        // Unlike ShareButton, this button has no null check, so it must be assigned in the
        // inspector.
        gameEndedShareButton.onClick.AddListener(() =>
        {
            zaldefen.SoundController.Instance.Play("click", false);
            foreach (GameObject g in listobj)
            {
                g.SetActive(false);
            }
            StartCoroutine(CreateTexture());
        });
    }

    private IEnumerator CreateTexture()
    {
        // ReadPixels needs the finished frame, with the objects from listobj already left out of
        // the render.
        yield return new WaitForEndOfFrame();
        float shareWidth = Screen.width;
        float shareHeight = Screen.height;

        // RGB24 drops alpha; the size equals the full screen at capture time. The last share's
        // texture has been saved by now and is released first.
        if (tex != null) Destroy(tex);
        tex = new Texture2D((int) shareWidth, (int) shareHeight, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, shareWidth, shareHeight), 0, 0);
        tex.Apply();

        foreach (GameObject g in listobj)
        {
            g.SetActive(true);
        }

        string url = "#sampleapps https://app.example/share";
        // For example, Time.time 12.3456 gives 12345.6, which becomes the name img_123456 once the
        // dot is removed.
        string filename = "img_" + (Time.time * 1000).ToString().Replace(".", string.Empty);

        string sharetext = Localization.inst.GetString("share") + " " + Localization.inst.GetString("appName") + " " +
                            Localization.inst.GetString("share_score") + GlobalObserver.inst.Scores + " " + url;

        Share.inst.OnShareTextWithImage(sharetext, tex, filename);
    }
}
