using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour
{
    // Singleton
    private static GameMaster _instance;

    // State
    public enum GameState { neighborhood, battle }
    public GameState currentState = GameState.neighborhood;

    // Gestures of the last battle opened
    private Gesture.GestureName[] gestureNames;

    // Getters and Setters
    public static GameMaster Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameMaster>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The scene "Battle" holds BattleMaster and both hands; BattleMaster.Start reads the gestures
    /// back through GetGestureNames.
    /// </summary>
    public void OpenBattle(Gesture.GestureName[] gestures)
    {
        gestureNames = gestures;
        currentState = GameState.battle;

        AudioMaster.StartBattleSong(1f, 0.5f);

        SceneManager.LoadScene("Battle", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Null before any battle was opened.
    /// </summary>
    public Gesture.GestureName[] GetGestureNames()
    {
        return gestureNames;
    }

    public void CloseBattle(bool victory)
    {
        SceneManager.UnloadSceneAsync("Battle");
        currentState = GameState.neighborhood;

        AudioMaster.StartMainSong(1f, 0.5f);

        NeighborhoodMaster.Instance.BackFromBattle(victory);
    }
}
