/*
 * An empty Unity component whose constructor and Main method do nothing.
 */
using System;
[System.Serializable]
public class GameOver : UnityEngine.MonoBehaviour
{
    public GameOver()
    {
    }
    public virtual void Main()
    {
    }
}
