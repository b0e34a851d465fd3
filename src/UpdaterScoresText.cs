using zaldefen;
using UnityEngine;
using UnityEngine.UI;

public class UpdaterScoresText : MonoBehaviour
{
    public Text ScoresteText;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame; Game.instance must already exist.
        ScoresteText.text =
                Game.instance.score.ToString();
    }
}
