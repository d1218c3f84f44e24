/*
 * Hazard tile that hurts the unit found by a raycast of length 3 straight up from the tile. Every
 * LateUpdate it hits that unit once if the unit has its turn, with didDamage blocking repeat hits.
 * It also hits at the end of each team turn if the unit belongs to the team whose turn is ending,
 * judged by turnManager.turnIndex. Handlers on the static TurnManager events are added in OnEnable
 * and removed in OnDisable, so a disabled tile gets no end-of-turn calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamagingTile : Tile
{
    [SerializeField] int damage = 1;

    public bool didDamage = false;

    /// <summary>
    /// Shared by Damage, ResetDidDamage and EndTurnDamageTic; each overwrites it with its own
    /// raycast before reading it.
    /// </summary>
    RaycastHit characterHit;

    public TurnManager turnManager;

    private void LateUpdate()
    {
        Damage();
    }

    private void OnEnable()
    {
        TurnManager.OnUnitTurnEnd += ResetDidDamage;
        TurnManager.OnPlayerTeamTurnEnd += EndTurnDamageTic;
        TurnManager.OnNPCTeamTurnEnd += EndTurnDamageTic;
    }

    private void OnDisable()
    {
        TurnManager.OnUnitTurnEnd -= ResetDidDamage;
        TurnManager.OnPlayerTeamTurnEnd -= EndTurnDamageTic;
        TurnManager.OnNPCTeamTurnEnd -= EndTurnDamageTic;
    }

    void Damage()
    {
        if (Physics.Raycast(this.transform.position, Vector3.up, out characterHit, 3))
        {
            GameObject unit = characterHit.transform.gameObject;
            if (!didDamage)
            {
                // The flag is set before the turn check, so any unit standing here, on its turn or
                // not, blocks further hits until ResetDidDamage finds the tile empty at a unit's
                // turn end.
                didDamage = true;
                if (unit.GetComponentInChildren<TacticsMove>().turn)
                {
                    ApplyDamage(unit); 
                }
            }
        }
    }

    void ApplyDamage(GameObject unitDamaged)
    {
        StartCoroutine(ChangeOutlineColor(unitDamaged));
        FindObjectOfType<AudioManager>().Play("Acid");
        HealthBar unitHealthBar = unitDamaged.GetComponentInChildren<HealthBar>();
        // Example: currentHealth 3 and damage 1 give 2; at 0 or below Death runs, and the isDead
        // check keeps it from running twice.
        int unitHealth = unitDamaged.GetComponent<TacticsMove>().currentHealth;
        unitHealth = unitHealth - damage;
        unitDamaged.GetComponent<TacticsMove>().currentHealth = unitHealth;
        unitHealthBar.SetHealth(unitHealth);
        if (unitHealth <= 0)
        {
            if (!unitDamaged.GetComponent<TacticsMove>().isDead)
            {
                unitDamaged.GetComponent<TacticsMove>().Death(unitDamaged);
            }
        }
    }

    IEnumerator ChangeOutlineColor(GameObject unitDamaged)
    {
        unitDamaged.GetComponent<Outline>().OutlineColor = Color.green;
        unitDamaged.GetComponent<Outline>().OutlineMode = Outline.Mode.OutlineAll;
        unitDamaged.GetComponent<Outline>().OutlineWidth = 15;
        yield return new WaitForEndOfFrame();
        unitDamaged.GetComponent<Outline>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        // After 0.1 s the outline stays on only for a non-NPC unit still on its turn; its color
        // then returns to yellow for Player units and red for anything else.
        if (!unitDamaged.GetComponent<TacticsMove>().turn || unitDamaged.CompareTag("NPC"))
        {
            unitDamaged.GetComponent<Outline>().enabled = false;
        }
        unitDamaged.GetComponent<Outline>().OutlineMode = Outline.Mode.OutlineVisible;
        unitDamaged.GetComponent<Outline>().OutlineWidth = 6;
        if (unitDamaged.CompareTag("Player"))
        {
            unitDamaged.GetComponent<Outline>().OutlineColor = Color.yellow;
        }
        else
        {
            unitDamaged.GetComponent<Outline>().OutlineColor = Color.red;
        }
    }

    void ResetDidDamage()
    {
        if (!Physics.Raycast(this.transform.position, Vector3.up, out characterHit, 3))
        {
            didDamage = false;
        }
    }

    void EndTurnDamageTic()
    {
        if (Physics.Raycast(this.transform.position, Vector3.up, out characterHit, 3))
        {
            // Both team-end events call this handler, so turnIndex decides which tag is hurt: 0
            // hurts Player units, 1 hurts NPC units. turnManager must be assigned before a unit
            // stands here.
            if (characterHit.transform.CompareTag("Player") && turnManager.turnIndex == 0)
            {
                GameObject unit = characterHit.transform.gameObject;
                ApplyDamage(unit);
            }
            if (characterHit.transform.CompareTag("NPC") && turnManager.turnIndex == 1)
            {
                GameObject unit = characterHit.transform.gameObject;
                ApplyDamage(unit);
            }
        }
    }
}
