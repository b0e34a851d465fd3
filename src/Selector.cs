using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the selectors share.
/// </summary>
public class Selector : MonoBehaviour
{
}

/// <summary>
/// One game-type button: its sprite follows selection, and a click selects its type.
/// </summary>
public class SelectorGameType : Selector
{
    public GlobalStats.GametypeEnum thisSelectorType;
    public Sprite selected;
    public Sprite idle;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => TooglesHandler.inst.SetUpType(thisSelectorType));
    }

    public void SetSelectionParams(bool isSelected)
    {
        GetComponent<Button>().image.sprite = isSelected ? selected : idle;
    }
}

/// <summary>
/// A locked item: a click while it is locked offers an ad that unlocks it.
/// </summary>
public class SelectorInfo : Selector
{
    public bool isLock;
    public Sprite locked;
    public Sprite unlocked;

    void Start()
    {
        GetComponent<Button>().image.sprite = isLock ? locked : unlocked;
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (isLock)
            {
                zaldefen.ShowUnityAd.inst.ShowAd(this);
            }
        });
    }

    public void Unlock()
    {
        GetComponent<Button>().image.sprite = unlocked;
    }
}
