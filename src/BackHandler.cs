/*
 * Loads the scene at build index Index when the attached Button is clicked, or when Escape is
 * released and BlockEsc is false; both paths run Back, which handles sound before the load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BackHandler : MonoBehaviour
{

    public int Index;
    public bool BlockEsc;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => Back());
    }

    void Back()
    {
        zaldefen.SoundController.Instance.AllStopNitThis("game_loop");
        zaldefen.SoundController.Instance.Play("click", false);
        SceneManager.LoadScene(Index);
        // Index 2 skips the AdmobController notification; every other target scene sends it.
        if (Index != 2)
        {
            AdmobController.Instance.SceneLoading();
        }
    }
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!BlockEsc)
            {
                Back();
            }
        }
    }
}
