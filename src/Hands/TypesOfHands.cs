/*
 * Serializable data records for hands and the items that can be put on them. Unlock state is kept
 * in PlayerPrefs, and prices come from GlobalObserver by cost type. handTypes groups four item
 * lists per hand, and each callHand is one item. Both classes store their activation flag as a
 * boolean string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Hands
{
    public class TypesOfHands
    {
    }



    /// <summary>
    /// Какая кисть.
    /// </summary>
    [Serializable]
    public class handTypes
    {   
        public hType HandHType;
     
        public GameObject HandGameObject;

        public string nameUnlock;

        public Sprite spHand;

        public bool isLock;
        public GlobalStats.coastType PriceType;

        /// <summary>
        /// Обожки на кольцо в этой кисти.
        /// </summary>
        public List<callHand> ring;
        /// <summary>
        /// Обожки на браслет в этой кисти.
        /// </summary>
        public List<callHand> braslet;
        /// <summary>
        /// рисунки на руке или образы обожек
        /// </summary>
        public List<callHand> tatoo;
        /// <summary>
        /// Ногти - обожки.
        /// </summary>
        public List<callHand> nails;

        /// <summary>
        /// The key is nameUnlock, "_", the hand type name and "_activation". Reading a missing key
        /// writes "False" back, so the first read also creates the entry. bool.Parse throws if the
        /// stored text is not a boolean.
        /// </summary>
        public bool isActive
        {
            get
            {
                if (PlayerPrefs.HasKey(nameUnlock + "_" + HandHType + "_activation"))
                {
                    string name = PlayerPrefs.GetString(nameUnlock + "_" + HandHType + "_activation");
                    bool val = bool.Parse(name);
                    return val;
                }
                else
                {
                    PlayerPrefs.SetString(nameUnlock + "_" + HandHType + "_activation", false.ToString());
                    return false;
                }
            }
            set
            {
                PlayerPrefs.SetString(nameUnlock + "_" + HandHType + "_activation", value.ToString());
            }
        }

        /// <summary>
        /// Read anew on every access from the shared GlobalObserver instance, so it follows the
        /// current cost for PriceType.
        /// </summary>
        public double Price { get { return GlobalStats.GlobalObserver.inst.getCoast(PriceType); } }
    }

    /// <summary>
    /// Обожка - кольцо или браслет обожка...
    /// </summary>
    [Serializable]
    public class callHand
    {
        public hType HandHType;
        public GameObject handObj;

        public Sprite spIcon;
        public bool isLock;
        public string nameUnlock;
        public bool needClear;
        public CallPriceSP typeSpriteCoinPrice;
        public GlobalStats.coastType PriceType;
        public double price { get { return GlobalStats.GlobalObserver.inst.getCoast(PriceType); } }

        public bool isActive
        {
            get
            {
                // Unlike handTypes, this key has no underscore between nameUnlock and the type, so
                // a hand and an item with the same nameUnlock and type use different keys. A
                // missing key is likewise stored as "False" on first read.
                if (PlayerPrefs.HasKey(nameUnlock + HandHType + "_activation"))
                {
                    string name = PlayerPrefs.GetString(nameUnlock + HandHType + "_activation");
                    bool val = bool.Parse(name);
                    return val;
                }
                else
                {
                    PlayerPrefs.SetString(nameUnlock + HandHType + "_activation", false.ToString());
                    return false;
                }
            }
            set
            {
                PlayerPrefs.SetString(nameUnlock + HandHType + "_activation", value.ToString());
            }
        }




    }

   
}
