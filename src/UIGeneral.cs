/*
 * Shows the level's general UI: the team banner at each turn start, the objective line, the turn
 * counter and the end-of-level panel, while restart and exit are passed on to LevelManager.
 * TurnManager drives the banner, and OnNPCTeamTurnEnd drives the counter while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// this script runs all general UI stuff, such as end level and start level (the little text along the top of the screen telling you whos turn it is)
public class UIGeneral : MonoBehaviour {

    //Refrences
    public static UIGeneral uiGeneral;
    public LevelManager levelManager;
    public TurnManager turnManager;

    //public texts
    public GameObject startLevelObject;
    public GameObject restartButton;
    public GameObject exitButton;
    public Image startTurnUI;
    public TextMeshProUGUI startTurnText;
    public Image ObjectiveUI;
    public TextMeshProUGUI ObjectiveText;
    public GameObject endLevelUI;
    public TextMeshProUGUI endLevelText;
    public TextMeshProUGUI endLevelButtonText;
    public TextMeshProUGUI turnCountText;


    //Delegation
    void OnEnable(){
        // Subscribing in OnEnable and unsubscribing in OnDisable stops the static event from
        // calling a disabled or destroyed instance.
        TurnManager.OnNPCTeamTurnEnd += TurnCounterUI;
    }
    void OnDisable(){
        TurnManager.OnNPCTeamTurnEnd -= TurnCounterUI;
    }

    void Awake(){
        if(!uiGeneral)
            uiGeneral = this;
    }

    void Start(){
        startLevelObject.SetActive(true);
        // The restart button is shown only when levelController is 0.
        if(MainMenu.levelController == 0){
            restartButton.SetActive(true);
        }
    }
    //SUB to task
    public void StartTurnUIEnable(int turnIndex){
        if(turnIndex == 0){
            startTurnText.text = "Player's turn";
            // The player banner is cyan and the enemy banner red, both at alpha 210 of 255.
            startTurnUI.color = new Color32(0,255,255,210);
            startTurnUI.gameObject.SetActive(true);
        }else if(turnIndex == 1){
            startTurnText.text = "Enemy's turn";
            startTurnUI.color = new Color32(255,0,0,210);
            startTurnUI.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Both valid indexes hide the same banner, and any other value leaves it as it is.
    /// </summary>
    public void StartTurnUIDisable(int turnIndex){
        if(turnIndex == 0){
            startTurnUI.gameObject.SetActive(false);
        }else if(turnIndex == 1){
            startTurnUI.gameObject.SetActive(false);
        }
    }

    //SUB to button
    public void ObjectiveManagerUI(bool isTurnLimit, bool isTurnLimitToWin){
        // The text is a survival goal or a defeat-before goal, both built from
        // levelManager.turnLimit, or a plain defeat goal when there is no turn limit.
        if(isTurnLimit){
            if(isTurnLimitToWin){
                ObjectiveText.text = "Survive until turn " + levelManager.turnLimit;
            }else{
                ObjectiveText.text = "Objective: Defeat the enemy before turn " + levelManager.turnLimit;
            }
        }else{
            if(!isTurnLimit){
                ObjectiveText.text = "Objective: Defeat the enemy";
            }
        }
    }

    //turncounter
    //SUB to task
    public void TurnCounterUI(){
        turnCountText.text = "Turn: " + turnManager.turnNumber;
    }

    //SUB to button
    public void EndLevelUI(bool iWin){//Pops up at the end of each level, depending on whether or not you won the battle
        if(iWin){
            // A win at levelController 0 or 3 offers a menu button, and a win on any other level
            // offers the next level.
            if(MainMenu.levelController == 0){
                endLevelText.text = "You won!";
                endLevelButtonText.text = "Return to menu";
                endLevelUI.SetActive(true);
           }else if (MainMenu.levelController == 3){
                endLevelText.text = "You finished the demo, congratulations!";
                endLevelButtonText.text = "Menu";
                endLevelUI.SetActive(true);
           }else{
                // StatRandomizer runs before the text is built, so statUpgraded names the stat
                // upgraded by this call.
                MainMenu.StatRandomizer();
                endLevelText.text = "You won!\nYour " + MainMenu.statUpgraded + " got upgraded by 1!";
                endLevelButtonText.text = "Next Level";
                endLevelUI.SetActive(true);
           }
        }else if(!iWin){
            endLevelText.text = "You lost!";
            endLevelButtonText.text = "Return to menu";
            endLevelUI.SetActive(true);
        }
    }

    public void Restart(){
        levelManager.ResetScene();
    }
    public void Exit(){
        levelManager.ExitToMenu();
    }
}
