/*
 * Unlocks a level-select button when the previous level is recorded as won in PlayerPrefs. Level 1
 * is always enabled, and locked buttons are disabled and given the disabled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayLevel : MonoBehaviour {

	public int levelnumber;
    public Button ButtonLevel;
    public Sprite ButtonDisabledImage;
    private Button Test;

    // Use this for initialization
    void Start()
    {
        // Checks the previous level's win flag, e.g. levelnumber 3 reads playerlevel2Won; a
        // missing key reads as 0.
        int BeforeLevel = levelnumber - 1;
        print("Last Level: " + BeforeLevel);
        string playerlevel = ("playerlevel" + BeforeLevel + "Won");
        int Won = PlayerPrefs.GetInt (playerlevel);

        // Without an assigned button, nothing is changed.
        if (ButtonLevel != null)
        {
            if (levelnumber == 1) { ButtonLevel.enabled = true; }
            else if (Won == 0)
            {
                print("Level:" + levelnumber + " Won: " + Won);
                print("Button Name: " + ButtonLevel.name);
                ButtonLevel.enabled = false;
                
                ButtonLevel.image.sprite = ButtonDisabledImage;
            }
            else {
                print("Level:" + levelnumber + " Won: " + Won);
                print("True Button Name: " + ButtonLevel.name);
                ButtonLevel.enabled = true;
            }
            
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
