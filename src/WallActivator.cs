/*
 * Pressure plate that shows or hides activableWall: with nothing within 3 units above the plate
 * the wall takes startState, otherwise the opposite. stateChanged makes the door sound play once
 * per switch.
 */
using UnityEngine;

public class WallActivator : Tile
{


    public GameObject activableWall;
    public Tile activableWallTile;
    public bool stateChanged = true;
    public bool startState;

    void LateUpdate()
    {
        RaycastHit unitHit;
        // The wall is only updated when nothing is above its tile or a WayBlocker is, so a unit
        // standing in the wall's place keeps it as it is.
        if (Physics.Raycast(activableWallTile.transform.position, Vector3.up, out unitHit, 3))
        {
            if (unitHit.transform.CompareTag("WayBlocker"))
            {
                ActivateDeactivate();
            }
        }
        else
        {
            ActivateDeactivate();                
        }
    }

    void ActivateDeactivate ()
    {
        if (!Physics.Raycast(this.transform.position, Vector3.up, 3))
        {
            activableWall.SetActive(startState);
            if (!stateChanged)
            {
                stateChanged = true;
                FindObjectOfType<AudioManager>().Play("StoneDoor");
            }
        }
        else
        {
            activableWall.SetActive(!startState);
            if (stateChanged)
            {
                stateChanged = false;
                FindObjectOfType<AudioManager>().Play("StoneDoor");
            }
        }
    }
}
