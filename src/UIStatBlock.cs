/*
 * Each frame, a ray is cast from the main camera through the mouse. When it hits an object tagged
 * Player or NPC, the stat sheet is filled from that object's TacticsMove and given the matching
 * team icon and colour. Otherwise the sheet is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIStatBlock : MonoBehaviour {

    private TacticsMove currentCharacter;

    public TextMeshProUGUI targetHealth;
    public TextMeshProUGUI targetMovement;
    public TextMeshProUGUI targetDamage;
    public Image characterSheet;

    public GameObject soldierIcon;
    public GameObject skelletonIcon;

    void Update()//summons the stat block of the individual character you hover over at a given time
    {        
        Ray currentMousePoint= Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if(Physics.Raycast(currentMousePoint, out hit))
        {
            if(hit.collider.CompareTag("Player"))
            {
                skelletonIcon.SetActive(false);
                soldierIcon.SetActive(true);
                StatUpdater(hit);
                // Player sheets are tinted cyan and NPC sheets red, both at alpha 200.
                characterSheet.color = new Color32(0,220,220,200);
                characterSheet.gameObject.SetActive(true);
            }else if(hit.collider.CompareTag("NPC"))
            {
                soldierIcon.SetActive(false);
                skelletonIcon.SetActive(true);
                StatUpdater(hit);
                characterSheet.color = new Color32(220,0,0,200);
                characterSheet.gameObject.SetActive(true);

            }else{
                // A hit on an object with any other tag hides the sheet, just as a miss does.
                characterSheet.gameObject.SetActive(false);
            }
        }else{
            characterSheet.gameObject.SetActive(false);
        }
    }

    private void StatUpdater(RaycastHit hit){
        currentCharacter = hit.collider.GetComponent<TacticsMove>();
        // Health shows as current over max, so 7 and 10 give "7/10". These reads assume the hit
        // object has a TacticsMove.
        targetHealth.text = currentCharacter.currentHealth.ToString() + "/" + currentCharacter.maxHealth.ToString();
        targetMovement.text = currentCharacter.movement.ToString();
        targetDamage.text = currentCharacter.damage.ToString();

    }
}
