using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that holds the tools, indexed by GlobalObserver.bearNumber.
/// </summary>
public class objectSever : MonoBehaviour
{
    public static objectSever Instance;
    public List<knifeClass> KnifesList;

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
}

/// <summary>
/// A tool: its picture, its splashes on the board and its sounds.
/// </summary>
[Serializable]
public class knifeClass
{
    public Sprite knifeSprite;
    public List<Sprite> splashSprites;
    public Vector3 scaleSplash = Vector3.one;
    public List<string> hitSounds;
    public string drillSound;

    public Sprite GetSplashSprite => splashSprites[UnityEngine.Random.Range(0, splashSprites.Count)];

    public void Play_random_hit_snd()
    {
        zaldefen.SoundController.Instance.Play(hitSounds[UnityEngine.Random.Range(0, hitSounds.Count)]);
    }

    // The sound of its swing.
    public void Drill()
    {
        zaldefen.SoundController.Instance.Play(drillSound);
    }
}
