using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class textDestroyer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       
    }

    /// <summary>
    /// Fades the text out and lifts it a tenth of the screen height (192 on a 1920-high screen)
    /// over one second, then destroys it.
    /// </summary>
    public void StartDestoy()
    {
        Text t = GetComponent<Text>();
        Color clr = t.color;
        clr.a = 0;
        t.DOColor(clr, 1);
        GetComponent<RectTransform>().DOLocalMoveY(
            GetComponent<RectTransform>().localPosition.y + Screen.height/10f, 1).OnComplete(()=>
            {
                Destroy(this.gameObject);
            });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
