using System;
using System.Collections.Generic;
using UnityEngine;

namespace GlobalStats
{
    public enum coastType { health }

    public enum GametypeEnum { Limited, Unlimited }

    [Serializable]
    public class TypeGame
    {
        public GametypeEnum type;
    }

    /// <summary>
    /// Persistent singleton with the player's points, the chosen tool and game type, and the prices;
    /// later copies destroy themselves.
    /// </summary>
    public class GlobalObserver : MonoBehaviour
    {
        public static GlobalObserver inst;
        public int Scores;
        public int bearNumber;
        public int healthLimit;
        public int addScoresInPopup;
        public TypeGame actualType;
        // Prices set in the scene, indexed by coastType.
        public List<double> coasts;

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

        public double getCoast(coastType type)
        {
            return coasts[(int)type];
        }
    }
}
