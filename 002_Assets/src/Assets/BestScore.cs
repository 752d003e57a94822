using UnityEngine;

public class BestScore : MonoBehaviour {

	public float bestTime;
	public int minutesB;
	public int secondsB;
	public int fractionB;
	
	// Use this for initialization
	void Start () {
		bestTime = PlayerPrefs.GetFloat ("bestTime", 0);
	}
	
	// this will be excecuted when this script is disabled or destroyed suche as 
	// the scene changes
	void OnDestroy()
	{
		// Writes back whatever bestTime holds now.
		PlayerPrefs.SetFloat ("bestTime", bestTime);
	}
	
	// Update is called once per frame
	void Update () {

	
	}
	void FixedUpdate () {
		// For 125.37 seconds: minutes 2, seconds 5, fraction 3 (tenths, truncated).
		minutesB = (int)(bestTime / 60);
		secondsB = (int)(bestTime % 60);
		fractionB = (int)(bestTime*10%10);
		GetComponent<GUIText> ().text = string.Format("BEST TIME    :    {0}   .   {1}   .   {2}", minutesB , secondsB, fractionB);
	}
}
