//States the game runs through
public enum GameState { INTRO, PAUSED, PLAYING, SCORING, END, CREDITS }

//One manager for the whole run, kept across scene loads
public class SimpleGameManager {

	private static SimpleGameManager manager;
	public GameState gameState { get; private set; }

	/// <summary>
	/// Made on first read of instance; the same object then serves every later caller.
	/// </summary>
	public static SimpleGameManager instance {
		get {
			if (manager == null) {
				manager = new SimpleGameManager();
			}
			return manager;
		}
	}

	public void SetGameState(GameState state) {
		gameState = state;
	}
}
