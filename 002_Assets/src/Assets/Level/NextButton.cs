/*
 * On start, makes the next button interactable only when this level is recorded as won and a text
 * asset exists for the following level.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextButton : MonoBehaviour {

    public Button btnNextButton;
    public Text CurrentLevel;

    // Use this for initialization
    void Start () {
        int CurrentLevelNum = (int.Parse(CurrentLevel.text));
        string playerlevel = ("playerlevel" + CurrentLevelNum + "Won");
        int Won = PlayerPrefs.GetInt (playerlevel);
        // When the level is not won, interactable keeps its editor value.
        if (Won > 0) {
            if (Resources.Load<TextAsset>("Level_" + (CurrentLevelNum+1).ToString()) == null) {
                btnNextButton.interactable = false;
            } else {
                btnNextButton.interactable = true;
            }
        }
    }
}
