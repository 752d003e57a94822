using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Button handlers for scene changes, panels, game state and saved data.
/// </summary>
public class GameManager : MonoBehaviour {

	public Text LevelNumber;
	public int[,] Board = new int[2,3];
	public int xSize;
	public int ySize;
	public bool Timer;
	public int Win;
	public GameObject background;
	public GameObject MainSound;
	private SimpleGameManager GM;

	//Change Scene of Game
	public void ChangetoScene(int scene)
	{
		SceneManager.LoadScene(scene);
	}

	//Change Display of level number
	public void changeLevel(int levelnumber)
	{
		LevelNumber.text = levelnumber.ToString();
	}

	//Change Display of level number with input text
	public void changeLevelText(Text levelnumber)
	{
		// The text must parse as an integer or this throws. If Resources has no Level_<n+1>, scene
		// 3 loads. Otherwise n+1 is stored as "levelnumber" and scene 4 loads.
		if (Resources.Load<TextAsset> ("Level_" + (int.Parse (levelnumber.text) + 1).ToString ()) == null) {
			SceneManager.LoadScene (3);
		} else {
			int NextLevel = (int.Parse (levelnumber.text)) + 1;
			PlayerPrefs.SetInt("levelnumber",NextLevel);
			SceneManager.LoadScene (4);
		}
	}

	//Exit app
	public void ExitGame()
	{
		Application.Quit ();
	}



	//Show Panel with whatever you input:Iportant for Pause & next level
	public void ShowPanel(GameObject PausePanel)
	{
		GM = SimpleGameManager.instance;
		// Pauses before showing the panel; HidePanel restores PLAYING and hides it.
		GM.SetGameState(GameState.PAUSED);
		PausePanel.SetActive(true);
		print ("Pause Button: " + GM.gameState);
	}



	//Hide Panel with what your input:Important for Pause & next level
	public void HidePanel(GameObject PausePanel)
	{
		GM = SimpleGameManager.instance;
		GM.SetGameState (GameState.PLAYING);
		PausePanel.SetActive (false);
		GM = SimpleGameManager.instance;
		print ("UNPause Button: " + GM.gameState);

	}


	//Show Next Button
	public void NextText(GameObject NextMessage)
	{
		GM = SimpleGameManager.instance;
		// Also pauses, so play stops while the message shows.
		GM.SetGameState (GameState.PAUSED);
		NextMessage.SetActive (true);
	}

	//Hide an object
	public void HideMe(GameObject Self)
	{
		Self.SetActive(false);
	}

	//Unhide an object
	public void ShowMe(GameObject Self)
	{
		Self.SetActive(true);
	}


	
	//Call Animation to play
	public void Animate(Animation animation)
	{
		animation.Play ();
	}
	
	//Call sound to play
	public void PlaySound(AudioSource Clip)
	{
		Clip.Play ();
	}
	

	//Set game as playin
	public void SetGameStatePlaying(bool State)
	{
		// False does nothing; it never sets the opposite state.
		if(State) {
			GM = SimpleGameManager.instance;
			GM.SetGameState(GameState.PLAYING);
		}
	}

	//Set game as paused
	public void SetGameStatePaused(bool State)
	{
		if(State) {
			GM = SimpleGameManager.instance;
			GM.SetGameState(GameState.PAUSED);
		}
	}




	//Enable a button
	public void EnableButton(UnityEngine.UI.Button Object)
	{
		Object.enabled = true;
	}

	//Delete Profile
	public void DeleteProfile()
	{
		// Removes every PlayerPrefs key, including beaker counts, best time and the stored level
		// number.
		PlayerPrefs.DeleteAll();
	}

	//open to a link
	public void GoToLink(string Link)
	{
		Application.OpenURL(Link);
	}
				
				

			
			
}
