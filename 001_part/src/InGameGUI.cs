/*
 * Runs an in-game overlay as a string-keyed state machine. Update switches to "Paused" on Escape,
 * and Win and Lose switch to their own modes; each of these freezes time. OnGUI then draws two
 * centered buttons for whichever mode is set. Every button resets Time.timeScale to 1 before
 * loading a scene, because the static scale would otherwise stay at zero in the loaded level. Lose
 * is a coroutine, so it only runs its delay when started with StartCoroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
[System.Serializable]
public class InGameGUI : MonoBehaviour
{
    public string guiMode;
    public InGameGUI()
    {
        this.guiMode = "InGame";
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            Time.timeScale = 0;
            this.guiMode = "Paused";
        }
    }
    public virtual void OnGUI()
    {
        if (this.guiMode == "Paused")
        {
            // On an 800x600 screen this button covers x 325 to 475 and y 285 to 315, and the
            // second one starts at y 340, leaving a 25 pixel gap.
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 15, 150, 30), "Resume"))
            {
                Time.timeScale = 1;
                this.guiMode = "InGame";
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 + 40, 150, 30), "Exit to Main Menu"))
            {
                Time.timeScale = 1;
                Application.LoadLevel(0);
            }
        }
        if (this.guiMode == "Win")
        {
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 15, 150, 30), "Next Level"))
            {
                Time.timeScale = 1;
                Application.LoadLevel(Application.loadedLevel + 1);
                this.guiMode = "InGame";
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 + 40, 150, 30), "Exit to Main Menu"))
            {
                Time.timeScale = 1;
                Application.LoadLevel(0);
            }
        }
        if (this.guiMode == "Lose")
        {
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 15, 150, 30), "Try again"))
            {
                Time.timeScale = 1;
                Application.LoadLevel(Application.loadedLevel);
                this.guiMode = "InGame";
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 + 40, 150, 30), "Exit to Main Menu"))
            {
                Time.timeScale = 1;
                Application.LoadLevel(0);
            }
        }
    }
    public virtual void LZActivated()
    {
    }
    public virtual void Win()
    {
        Time.timeScale = 0;
        this.guiMode = "Win";
        // Stores the next scene index, so finishing scene 3 saves 4, the same scene Next Level
        // loads.
        PlayerPrefs.SetInt("playerlevel", Application.loadedLevel + 1);
    }
    public virtual IEnumerator Lose()
    {
        // WaitForSeconds counts scaled time, so play keeps running for two seconds before the
        // freeze.
        yield return new WaitForSeconds(2);
        Time.timeScale = 0;
        this.guiMode = "Lose";
    }
    public virtual void Main()
    {
    }
}
