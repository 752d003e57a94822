using UnityEngine;
using System.Collections;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

/// <summary>
/// Loads a level scene asynchronously and shows its progress on a slider.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	
	private bool loadScene;
	[SerializeField]
	private int scene;
	[SerializeField]
	public Text loadingText;
	public Image LoadingBackground;
	public Slider LoadLevelSlider; //Slider for loading level
	public Image SliderBackground;
	public Text SliderText;
	public bool SkipLoadingScreen;
	//Asyc Loading
	AsyncOperation async;
		

	public void LoadLevel(int levelnumber)
	{
		loadScene = true;//starts load
		//Make load objects visible
		this.LoadingBackground.enabled = true;
		this.loadingText.enabled = true;
		this.LoadLevelSlider.enabled = true;
		this.SliderBackground.enabled = true;
		//load Scene control
		loadingText.text = "Loading";
		StartCoroutine (LoadNewScene (levelnumber));

	}

	void Update ()
	{
		if(SkipLoadingScreen)
		{
			// Blocks the main thread four seconds each frame while set, freezing the screen, then
			// loads the serialized scene.
			Thread.Sleep (4000);
			SceneManager.LoadScene(scene);
			}
		else if (loadScene == true && scene > 0 && async != null) {

			// Progress 0 to 1 is shown as 0 to 100; e.g. 0.456 shows 46%.
			int progress = Mathf.RoundToInt(async.progress *100f);
			loadingText.text = "Loading";
			this.SliderText.text = progress.ToString()+"%";
			this.LoadLevelSlider.value = progress;
		}
		
	}

	IEnumerator LoadNewScene(int levelnumber)
	{
		//Check to see if level exists, then set scene as level. Else go to You win scene (#3)
		if (Resources.Load<TextAsset> ("Level_" +levelnumber.ToString ()) == null) {
			// A missing Level_<n> resource sends play to scene 3; otherwise n is stored first.
			scene = 3;
		} else {
			PlayerPrefs.SetInt ("levelnumber", levelnumber);
			scene = 4;
		}
		
		//Load Scene in backgroud. can fade out or do whatever during this.
		async = SceneManager.LoadSceneAsync (scene);
		while (!async.isDone) {
			yield return null;	

		}

	}

	// Load Level with Text Variable rather than input
	public void LoadLevelText(Text levelnumber)
	{
		// Unlike LoadLevel, this does not make the loading objects visible.
		loadScene = true;//starts load
		StartCoroutine (LoadNewSceneText (levelnumber)); //Load Level
	}
	
	IEnumerator LoadNewSceneText(Text levelnumber)
	{
		yield return new WaitForSeconds(0.5f);
		//Check to see if level exists, then set scene as level. Else go to You win scene (#3)
		if (Resources.Load<TextAsset> ("Level_" +(int.Parse(levelnumber.text) + 1).ToString ()) == null) {
			scene = 3;
		} else {
			int NextLevel = (int.Parse(levelnumber.text)) + 1;
			PlayerPrefs.SetInt("levelnumber",NextLevel);
			scene = 4;
		}
		


		//Load Scene in backgroud. can fade out or do whatever during this.
		async = SceneManager.LoadSceneAsync (scene);
		while (!async.isDone) {
			yield return null;	
			
		}
		
	}

}
