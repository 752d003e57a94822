using UnityEngine;
using UnityEngine.UI;


public class BeakerCount : MonoBehaviour {

	public int LowestLevel;
	public int MaxLevel;
	private int intBeakerCount;
	private int intBeakerTotal;

	// Use this for initialization
	void Start () {
		//get Beaker count per level
		while(LowestLevel <=MaxLevel){
			// Sums stored counts for LowestLevel through MaxLevel inclusive; levels never saved
			// add 0.
			string playerlevelBeakers = "playerlevel" + LowestLevel.ToString() + "BeakerCount";
			intBeakerCount = PlayerPrefs.GetInt(playerlevelBeakers);
			intBeakerTotal = intBeakerTotal +intBeakerCount;
			// This changes the public field, so it ends at MaxLevel + 1.
			LowestLevel++;
			print(LowestLevel);
			}
		//add beaker count to gui text Object
		GameObject.Find("BeakerCount").GetComponent<Text>().text=string.Empty+intBeakerTotal;



	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
