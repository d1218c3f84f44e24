using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the level's objective and ends the level: a win when every enemy is dead, a loss when
/// every player unit is, and with isTurnLimit at turnLimit, a win or a loss as isTurnLimitToWin
/// says.
/// </summary>
public class LevelManager : MonoBehaviour
{
    //Refrences
    public UIGeneral uiGeneral;
    public TurnManager turnManager;

    //objective
    public bool isTurnLimit = false;
    public bool isTurnLimitToWin = false;
    public int turnLimit = 0;

    [HideInInspector]
    public int deadPlayers = 0;
    // set once the level is over, so no further turn starts
    [HideInInspector]
    public bool levelDisabled = false;

    bool won = false;

    void OnEnable()
    {
        TurnManager.OnNPCTeamTurnEnd += CheckTurnLimit;
    }
    void OnDisable()
    {
        TurnManager.OnNPCTeamTurnEnd -= CheckTurnLimit;
    }

    void Start()
    {
        uiGeneral.ObjectiveManagerUI(isTurnLimit, isTurnLimitToWin);
    }

    // turnNumber has already risen when the enemy phase ends
    void CheckTurnLimit()
    {
        if (isTurnLimit && turnManager.turnNumber >= turnLimit)
        {
            EndLevel(isTurnLimitToWin);
        }
    }

    //called on every death
    public void CheckTeams()
    {
        if (deadPlayers == turnManager.playersList.Count)
        {
            EndLevel(false);
        }
        else if (turnManager.npcsList.TrueForAll(npc => npc.isDead))
        {
            EndLevel(true);
        }
    }

    public void EndLevel(bool iWin)
    {
        if (levelDisabled)
        {
            return;
        }
        levelDisabled = true;
        won = iWin;
        uiGeneral.EndLevelUI(iWin);
    }

    //SUB to button: the end panel's button
    public void NextLevel()
    {
        // a won level of a standard run goes on to a random level of the next tier
        if (won && (MainMenu.levelController == 1 || MainMenu.levelController == 2))
        {
            MainMenu.levelController++;
            SceneManager.LoadScene("Level " + MainMenu.levelController + "_" + Random.Range(1, 4));
        }
        else
        {
            ExitToMenu();
        }
    }

    public void ResetScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ExitToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
