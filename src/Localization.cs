using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton with the game's texts in English and Russian, chosen by the system language.
/// </summary>
public class Localization : MonoBehaviour
{
    public static Localization inst;

    // key: English, Russian
    private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>
    {
        { "share", new[] { "I play", "Я играю в" } },
        { "appName", new[] { "the knife game.", "игру с ножом." } },
        { "share_score", new[] { "My score: ", "Мой счёт: " } },
        { "toast_health", new[] { "Not enough points for a life", "Не хватает очков на жизнь" } },
        { "ErrAds", new[] { "The ad is not available", "Реклама недоступна" } },
    };

    private void Awake()
    {
        if (inst == null)
        {
            inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public string GetString(string key)
    {
        return texts[key][Application.systemLanguage == SystemLanguage.Russian ? 1 : 0];
    }
}
