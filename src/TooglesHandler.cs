/*
 * Keeps the chosen game type, marks the matching selector button, and shows the score every frame.
 * The type is saved in PlayerPrefs under "bGameType" and defaults to Limited when absent. Start
 * applies the saved type and passes actualType to GlobalObserver.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GlobalStats;

/// <summary>
/// Этот класс управляет обработчиком кнопок переключения игры и отображения скора.
/// </summary>
public class TooglesHandler : MonoBehaviour
{
    public static TooglesHandler inst;
    public Text ScoresText;
    public List<SelectorGameType> listGameTypeButtons;

    [SerializeField]

    public TypeGame actualType;

    public GlobalStats.GametypeEnum getSerailizedType
    {
        get
        {
            if (PlayerPrefs.HasKey("bGameType"))
            {
                // Enum.Parse throws if the saved string is not a GametypeEnum name.
                return (GlobalStats.GametypeEnum)System.Enum.Parse(typeof(GlobalStats.GametypeEnum), PlayerPrefs.GetString("bGameType"));
            }
            else
                return GlobalStats.GametypeEnum.Limited;
        }
        set
        {
            PlayerPrefs.SetString("bGameType", value.ToString());
        }
    }
    // Start when Entered on scene    >>>
    private void Awake()
    {
        inst = this;
    }
    void Start()
    {
        SetUpType(getSerailizedType);
    }
    public void SetUpType(GlobalStats.GametypeEnum _type)
    {

        actualType.type = _type;
        // Only the first matching selector is selected and only the first non-matching one is
        // deselected, so with more than two buttons the rest keep their current state.
        SelectorGameType targ = listGameTypeButtons.FirstOrDefault(t => t.thisSelectorType == _type);
        if (targ != null)
        {
            targ.SetSelectionParams(true);
        }

        SelectorGameType notTarg = listGameTypeButtons.FirstOrDefault(t => (!(t.thisSelectorType == _type)));
        if (notTarg != null)
        {
            notTarg.SetSelectionParams(false);
        }

        GlobalObserver.inst.actualType = actualType;
        getSerailizedType = _type;
    }

    // Start when Entered on scene    <<<
    public void Selected(Selector sSelected)
    {
    }
    // Update is called once per frame
    void Update()
    {
        ScoresText.text = GlobalObserver.inst.Scores.ToString();
    }
}
