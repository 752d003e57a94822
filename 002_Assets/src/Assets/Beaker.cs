using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one level's stored beaker count as three icons, filled in order.
/// </summary>
public class Beaker : MonoBehaviour {

	public Image EmptyBeaker;
	public Image FullBeaker;
	public Image Beaker1;
	public Image Beaker2;
	public Image Beaker3;
	public int levelnumber;

	// Use this for initialization
	void Start () {
		//Get Beaker Count for Level. Beaker level
		if(PlayerPrefs.GetInt("playerlevel"+levelnumber+"BeakerCount") >0){
			// Count 2 fills Beaker1 and Beaker2; anything above 2 fills all three. A missing key
			// reads as 0, so all stay empty.
			Beaker1.sprite = FullBeaker.sprite;
			if(PlayerPrefs.GetInt("playerlevel"+levelnumber+"BeakerCount") > 1){
				Beaker2.sprite = FullBeaker.sprite;
				if(PlayerPrefs.GetInt("playerlevel"+levelnumber+"BeakerCount") > 2){
					Beaker3.sprite = FullBeaker.sprite;
				}else { 
					Beaker3.sprite = EmptyBeaker.sprite;
				}
			}else { 
				Beaker2.sprite = EmptyBeaker.sprite;
				Beaker3.sprite = EmptyBeaker.sprite;
			}

		}else { //no beaker exists
			Beaker1.sprite = EmptyBeaker.sprite;
			Beaker2.sprite = EmptyBeaker.sprite;
			Beaker3.sprite = EmptyBeaker.sprite;
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
