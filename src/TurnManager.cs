/*
 * Runs the alternating turn loop between the player team (turnIndex 0) and the NPC team (turnIndex
 * 1). StartGame opens the loop. Each team's start shows a banner through UIGeneral, waits, and
 * then StartNewTurn gives the turn flag to one unit. EndTurn resets that unit, advances
 * playerIndex or npcIndex and calls StartNewTurn again, so control moves from unit to unit until a
 * team is exhausted and the other team begins. Static events tell listeners when a unit, the
 * player team or the NPC team has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurnManager : MonoBehaviour {
    // delegation for stuffs at end turn
    public delegate void NPCTurnEnd();
    /// <summary>
    /// Raised by EndTurn after the last NPC acts, once turnNumber has already been incremented.
    /// </summary>
    public static event NPCTurnEnd OnNPCTeamTurnEnd;
    public delegate void TeamTurnEnd();
    /// <summary>
    /// Raised by StartNewTurn once every player has hadTurn set, before those flags are cleared.
    /// </summary>
    public static event TeamTurnEnd OnPlayerTeamTurnEnd;
    public delegate void UnitTurnEnd();
    /// <summary>
    /// Raised by EndTurn after each unit of either team finishes, after its index has advanced.
    /// </summary>
    public static event UnitTurnEnd OnUnitTurnEnd;
    public int turnNumber = 1;//turn counter
    public int hadTurnCounter = 0;

    //Refrences
    public UIGeneral uiGeneral;
    public LevelManager levelManager;
    public GameObject endTurnButton;
    public GameObject changeUnitButton;

    //active units
    public List<TacticsMove> playersList = new List<TacticsMove>();
    public List<TacticsMove> npcsList = new List<TacticsMove>();
    /// <summary>
    /// How long the start-of-turn banner stays up, in scaled time, since it is yielded as
    /// WaitForSeconds.
    /// </summary>
    public float waitForSeconds = 1f;

    //Indexes
    [HideInInspector]
    public int playerIndex = 0;
    [HideInInspector]
    public int npcIndex = 0;
    /// <summary>
    /// StartNewTurn and EndTurn only act on the values 0 and 1.
    /// </summary>
    [HideInInspector]
    public int turnIndex = 0;

    //actions in order at the first turn
    public void StartGame(){
        // The music changes only for levelController 0 and 1, but the turn loop starts in every
        // case.
        if (MainMenu.levelController == 0 || MainMenu.levelController == 1)
        {
            FindObjectOfType<AudioManager>().Stop("MenuTheme");
            FindObjectOfType<AudioManager>().Play("MainTheme");
        }
        IsFirstTurnOfTeam();
    }

    //shows the start turn UI, then starts the turn
    public void IsFirstTurnOfTeam(){
        StartCoroutine(StartOfTurnWait());
    }

    /// <summary>
    /// The banner is hidden before StartNewTurn runs, so the first unit gets its turn only after
    /// waitForSeconds.
    /// </summary>
    private IEnumerator StartOfTurnWait(){
        uiGeneral.StartTurnUIEnable(turnIndex);
        yield return new WaitForSeconds(waitForSeconds);
        uiGeneral.StartTurnUIDisable(turnIndex);
        StartNewTurn();
    }

    //starts new turn for each character
    private void StartNewTurn(){
        if (turnIndex == 0)
        {
            int hadTurnCount = 0;
            foreach (var t in playersList)
            {
                if (t.hadTurn)
                {
                    hadTurnCount++;
                }
            }
            endTurnButton.SetActive(true);
            // With 3 players and 2 already done, hadTurnCount is 2, which equals Count - 1, so one
            // unit is left and the swap button is hidden. The same happens when all but one player
            // are dead.
            if (hadTurnCount == playersList.Count - 1 || levelManager.deadPlayers == playersList.Count - 1)
            {
                changeUnitButton.SetActive(false);
            }
            else
            {
                changeUnitButton.SetActive(true);
            }
            if (hadTurnCount != playersList.Count)
            {
                // EndTurn marks this unit as having acted and advances the index, then calls
                // StartNewTurn again; hadTurnCount grows on each skip so the recursion ends.
                if (playersList[playerIndex].hadTurn || playersList[playerIndex].isDead)
                {
                    EndTurn();
                }
                else
                {
                    playersList[playerIndex].turn = true;
                    playersList[playerIndex].GetComponent<PlayerMove>().hasSelectedPath = false;
                }
            }
            else if (hadTurnCount == playersList.Count)
            {
                if (OnPlayerTeamTurnEnd != null)
                {
                    OnPlayerTeamTurnEnd();
                }
                // Clearing hadTurn lets every player act again in the next round. Then turnIndex
                // switches and the banner coroutine starts the NPC side.
                foreach (var t in playersList)
                {
                    t.hadTurn = false;
                    t.GetComponent<PlayerMove>().outline.enabled = false;
                }
                turnIndex = 1;
                playerIndex = 0;
                endTurnButton.SetActive(false);
                changeUnitButton.SetActive(false);
                IsFirstTurnOfTeam();
            }
        }
        else if (turnIndex == 1)
        {
            // npcIndex is checked against Count before indexing. Dead NPCs are skipped through
            // EndTurn, and once the index passes the end of the list, control returns to the
            // players with npcIndex reset.
            if (npcIndex < npcsList.Count && npcsList[npcIndex].isDead)
            {
                EndTurn();
            }
            else if (npcIndex < npcsList.Count)
            {
                npcsList[npcIndex].turn = true;
            }
            else
            {
                turnIndex = 0;
                npcIndex = 0;
                IsFirstTurnOfTeam();
            }
        }
    }
    /// <summary>
    /// Moves control to the next player without setting hadTurn, so the unit passed over can still
    /// act later this round. StartNewTurn then skips units that have acted or are dead.
    /// </summary>
    public void ChangePlayerTurn()
    {
        //same as end turn but less complicated
        playersList[playerIndex].GetComponent<PlayerMove>().outline.enabled = false;
        playersList[playerIndex].turn = false;
        playersList[playerIndex].GetComponent<PlayerMove>().hasSelectedPath = true;
        playersList[playerIndex].GetComponent<PlayerMove>().CleanVisualPath();
        playerIndex++;

        if (playerIndex == playersList.Count)
        {
            playerIndex = 0;
        }

        StartNewTurn();
    }

    //ends this characters turn, goes into start new turn for next characher
    public void EndTurn(){
        //if it is your teams turn
        if (turnIndex == 0)
        {
            // reset
            playersList[playerIndex].GetComponent<PlayerMove>().outline.OutlineColor = Color.black;
            // Clearing the move flags and selectable tiles readies the unit for its next turn.
            // StartNewTurn shows the buttons hidden below again.
            playersList[playerIndex].moved = false;
            playersList[playerIndex].moving = false;
            playersList[playerIndex].RemoveSelectableTiles();
            playersList[playerIndex].GetComponent<PlayerMove>().hasSelectedPath = true;
            playersList[playerIndex].GetComponent<PlayerMove>().CleanVisualPath();
            endTurnButton.SetActive(false);
            changeUnitButton.SetActive(false);
            playersList[playerIndex].GetComponent<PlayerMove>().hadTurn = true;
            playersList[playerIndex].turn = false;
            playerIndex++;

            //wrap around to the first character
            if (playerIndex == playersList.Count)
            {
                playerIndex = 0;
            }
            if (OnUnitTurnEnd != null)
            {
                OnUnitTurnEnd();
            }
        }
        //if it is the ai's team turn
        else if (turnIndex == 1)
        {
            npcsList[npcIndex].moved = false;
            npcsList[npcIndex].moving = false;
            npcsList[npcIndex].RemoveSelectableTiles();
            npcsList[npcIndex].turn = false;
            // npcIndex is not wrapped, because reaching npcsList.Count is what tells StartNewTurn
            // to give control back to the players.
            npcIndex++;

            if (OnUnitTurnEnd != null)
            {
                OnUnitTurnEnd();
            }
            if (npcsList.Count == npcIndex)
            {

                foreach (var t in playersList)
                {
                    var playerMove = t.GetComponent<PlayerMove>();
                    playerMove.outline.enabled = false;
                    playerMove.outline.OutlineColor = Color.yellow;
                }

                // turnNumber rises only here, once per full round, before OnNPCTeamTurnEnd fires.
                turnNumber++;
                if (OnNPCTeamTurnEnd != null)
                {
                    OnNPCTeamTurnEnd();
                }
            }
        }
        // check if level is active, and if so begin new turn
        if(!levelManager.levelDisabled){
            // Once the level is disabled, the chain stops here and no further unit gets a turn.
            StartNewTurn();
        }
    }

    /// <summary>
    /// Marks the current player as moved without moving it and hides its path and the swap button.
    /// The unit keeps its turn until EndTurn.
    /// </summary>
    public void NotMove(){
        playersList[playerIndex].moved = true;
        changeUnitButton.SetActive(false);
        playersList[playerIndex].GetComponent<PlayerMove>().hasSelectedPath = true;
        playersList[playerIndex].GetComponent<PlayerMove>().CleanVisualPath();
    }
}
