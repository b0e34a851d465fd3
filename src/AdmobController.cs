using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Persistent singleton that shows an interstitial ad through the ad service when a scene is left.
/// </summary>
public class AdmobController : MonoBehaviour
{
    public static AdmobController Instance;
    public string placementId = "video";

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SceneLoading()
    {
        if (Advertisement.IsReady(placementId))
        {
            Advertisement.Show(placementId);
        }
    }
}
