using UnityEngine;
using UnityEngine.UI;

public class Intro : MonoBehaviour {
	
	public bool SetGameStatePlaying;
	public Button ButtonObject;
	private SimpleGameManager GM;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame while set, so PLAYING is forced again on each frame.
		if(SetGameStatePlaying) {
			GM = SimpleGameManager.instance;
			GM.SetGameState(GameState.PLAYING);
			this.ButtonObject.enabled = true;
		}
	}
}
