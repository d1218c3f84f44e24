/*
 * Tile that, at each NPC team turn end, carries the unit standing on it and then shifts itself
 * moveAmount units in a fixed compass direction. The unit is moved first because it is found by a
 * raycast up from the tile's current position, which would miss after the tile moves. Both moves
 * check one unit ahead for an object tagged WayBlocker: the unit is held back by it, while the
 * tile disables itself on meeting one. A carried unit left above a WayBlocker is killed through
 * TacticsMove.Death.
 */
using UnityEngine;

public class MovingTile : Tile
{
    [SerializeField] int moveAmount = 1;

    /// <summary>
    /// Read only in OnEnable and OnDisable; when false the tile never subscribes, so it stays put.
    /// </summary>
    [SerializeField] bool movesEveryTurn = true;

    public bool targeteable = true;

    public Direction direction;

    /// <summary>
    /// In MoveTile each value maps to a world axis: North forward (+z), South back (-z), West left
    /// (-x), East right (+x).
    /// </summary>
    public enum Direction
    {
        North, West, East, South
    };

    private void OnEnable()
    {
        if (movesEveryTurn)
        {
            TurnManager.OnNPCTeamTurnEnd += MoveTile; 
        }
    }
    private void OnDisable()
    {
        if (movesEveryTurn)
        {
            TurnManager.OnNPCTeamTurnEnd -= MoveTile;
        }
    }

    void MoveTile()
    {
        MoveCharacterOnTop(direction);

        switch (direction)
        {
            case Direction.North:
                RaycastHit northWayBlocker;
                if (Physics.Raycast(this.transform.position, Vector3.forward, out northWayBlocker, 1))
                {
                    if (northWayBlocker.transform.CompareTag("WayBlocker"))
                    {
                        // Deactivation also runs OnDisable, which removes this handler, but the
                        // Translate below still runs in this call, so the hidden tile ends one
                        // step further on.
                        this.transform.gameObject.SetActive(false);
                    }
                }
                // Space.World keeps the step on the world axis whatever the tile's rotation; the
                // blocker ray always has length 1, whatever moveAmount is.
                this.transform.Translate(Vector3.forward* moveAmount, Space.World);
                break;

            case Direction.West:
                RaycastHit westWayBlocker;
                if (Physics.Raycast(this.transform.position, Vector3.left, out westWayBlocker, 1))
                {
                    if (westWayBlocker.transform.CompareTag("WayBlocker"))
                    {
                        this.transform.gameObject.SetActive(false);
                    }
                }
                this.transform.Translate(Vector3.left * moveAmount, Space.World);
                break;

            case Direction.East:
                RaycastHit eastWayBlocker;
                if (Physics.Raycast(this.transform.position, Vector3.right, out eastWayBlocker, 1))
                {
                    if (eastWayBlocker.transform.CompareTag("WayBlocker"))
                    {
                        this.transform.gameObject.SetActive(false);
                    }
                }
                this.transform.Translate(Vector3.right * moveAmount, Space.World);
                break;

            case Direction.South:
                RaycastHit southWayBlocker;
                if (Physics.Raycast(this.transform.position, Vector3.back, out southWayBlocker, 1))
                {
                    if (southWayBlocker.transform.CompareTag("WayBlocker"))
                    {
                        this.transform.gameObject.SetActive(false);
                    }
                }
                this.transform.Translate(Vector3.back * moveAmount, Space.World);
                break;

            default:
                break;
        }
    }

    public void MoveCharacterOnTop(Direction direction)
    {
        RaycastHit characterHit;
        // Whatever is hit first within 5 units above is treated as the rider, and its transform is
        // moved directly.
        if(Physics.Raycast(this.transform.position, Vector3.up, out characterHit, 5))
        {
            switch (direction)
            {
                case Direction.North:
                    RaycastHit northWayBlocker;
                    // A hit not tagged WayBlocker does not stop the move; only a WayBlocker within
                    // one unit ahead of the tile holds the unit in place, and an empty ray lets it
                    // move.
                    if (Physics.Raycast(this.transform.position, Vector3.forward, out northWayBlocker, 1))
                    {
                        if (!northWayBlocker.transform.CompareTag("WayBlocker"))
                        {
                            characterHit.transform.Translate(Vector3.forward * moveAmount, Space.World);
                        }
                    }
                    else
                    {
                        characterHit.transform.Translate(Vector3.forward * moveAmount, Space.World);
                    }

                    break;

                case Direction.West:
                    RaycastHit westWayBlocker;
                    if (Physics.Raycast(this.transform.position, Vector3.left, out westWayBlocker, 1))
                    {
                        if (!westWayBlocker.transform.CompareTag("WayBlocker"))
                        {
                            characterHit.transform.Translate(Vector3.left * moveAmount, Space.World);
                        }
                    }
                    else
                    {
                        characterHit.transform.Translate(Vector3.left * moveAmount, Space.World);
                    }

                    break;

                case Direction.East:
                    RaycastHit eastWayBlocker;
                    if (Physics.Raycast(this.transform.position, Vector3.right, out eastWayBlocker, 1))
                    {
                        if (!eastWayBlocker.transform.CompareTag("WayBlocker"))
                        {
                            characterHit.transform.Translate(Vector3.right * moveAmount, Space.World);
                        }
                    }
                    else
                    {
                        characterHit.transform.Translate(Vector3.right * moveAmount, Space.World);
                    }
                    break;

                case Direction.South:
                    RaycastHit southWayBlocker;
                    if (Physics.Raycast(this.transform.position, Vector3.back, out southWayBlocker, 1))
                    {
                        if (!southWayBlocker.transform.CompareTag("WayBlocker"))
                        {
                            characterHit.transform.Translate(Vector3.back * moveAmount, Space.World);
                        }
                    }
                    else
                    {
                        characterHit.transform.Translate(Vector3.back * moveAmount, Space.World);
                    }

                    break;
            }
            RaycastHit floorHit;
            // Ray of length 2 down from the unit's position after the move; if the first thing
            // below is a WayBlocker the unit dies. This also runs when the unit was held back.
            if (Physics.Raycast(characterHit.transform.position, Vector3.down, out floorHit, 2))
            {
                if (floorHit.transform.CompareTag("WayBlocker"))
                {
                    characterHit.transform.GetComponent<TacticsMove>().Death(characterHit.transform.gameObject);
                }
            }

        }

    }
}
