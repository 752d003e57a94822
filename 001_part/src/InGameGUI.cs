using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
[System.Serializable]
public class InGameGUI : UnityEngine.MonoBehaviour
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
        if (UnityEngine.Input.GetKeyDown("escape"))
        {
            UnityEngine.Time.timeScale = (float)0;
            this.guiMode = "Paused";
        }
    }
    public virtual void OnGUI()
    {
        if (this.guiMode == "Paused")
        {
            var resumeButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 - 15, 150, 30), "Resume");
            if (resumeButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                this.guiMode = "InGame";
            }
            var exitToMenuButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 + 40, 150, 30), "Exit to Main Menu");
            if (exitToMenuButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                UnityEngine.Application.LoadLevel(0);
            }
        }
        if (this.guiMode == "Win")
        {
            var nextLevelButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 - 15, 150, 30), "Next Level");
            if (nextLevelButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel + 1);
                this.guiMode = "InGame";
            }
            var exitToMenuButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 + 40, 150, 30), "Exit to Main Menu");
            if (exitToMenuButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                UnityEngine.Application.LoadLevel(0);
            }
        }
        if (this.guiMode == "Lose")
        {
            var tryAgainButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 - 15, 150, 30), "Try again");
            if (tryAgainButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
                this.guiMode = "InGame";
            }
            var exitToMenuButton = UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 75, UnityEngine.Screen.height / 2 + 40, 150, 30), "Exit to Main Menu");
            if (exitToMenuButton)
            {
                UnityEngine.Time.timeScale = (float)1;
                UnityEngine.Application.LoadLevel(0);
            }
        }
    }
    public virtual void LZActivated()
    {
    }
    public virtual void Win()
    {
        UnityEngine.Time.timeScale = (float)0;
        this.guiMode = "Win";
        var level = UnityEngine.Application.loadedLevel + 1;
        UnityEngine.PlayerPrefs.SetInt("playerlevel", level);
    }
    public virtual System.Collections.IEnumerator Lose()
    {
        yield return new UnityEngine.WaitForSeconds((float)2);
        UnityEngine.Time.timeScale = (float)0;
        this.guiMode = "Lose";
    }
    public virtual void Main()
    {
    }
}
