/*
 * Grid tile that stores per-search state and builds its own neighbour list for unit movement.
 * FindNeighbours resets the tile and probes the four horizontal neighbours with overlap boxes,
 * keeping walkable tiles that are free above or are the target. Each frame Update shows a marker
 * prefab above the tile while it is movable or a target. Entering a movable tile with the mouse
 * records it in the static tileUnderMouse and raises OnTileUnderMouseChange. InstantiateArrow
 * draws one path arrow piece from the directions to parent and child.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{

    [HideInInspector]
    public bool walkable = true;
    [HideInInspector]
    public bool current = false;
    [HideInInspector]
    public bool target = false;
    
    [HideInInspector]
    public bool preSelectionTarget = false;
    
    public bool movable = false;

    public bool attackable = false;

    [HideInInspector]
    public bool isPartOfPath = false;

    [HideInInspector]
    public bool visited = false;
    /// <summary>
    /// InstantiateArrow treats parent as the previous tile on the path and child as the next one;
    /// Reset clears parent but leaves child.
    /// </summary>
    [HideInInspector]
    public Tile parent = null;
    [HideInInspector]
    public Tile child = null;
    [HideInInspector]
    public int distance = 0;
    [HideInInspector]
    public float f = 0;
    [HideInInspector]
    public float g = 0;
    [HideInInspector]
    public float h = 0;

    /// <summary>
    /// One value shared by every tile, set only by OnMouseEnter.
    /// </summary>
    [HideInInspector]
    public static Tile tileUnderMouse;

    [HideInInspector]
    public List<Tile> adjacencyList = new List<Tile>();

    public delegate void tileUnderMouseChanges();
    public static event tileUnderMouseChanges OnTileUnderMouseChange;

    public GameObject mainArrowPrefab;
    public GameObject straightArrowPrefab;
    public GameObject curveArrowPrefab;
    public bool arrowInstantiated = false;
    float arrowHeight = 0.6f;
    GameObject instantiatedArrow;

    public GameObject selectableTilePrefab;

    GameObject instantiatedSelectableTile;

    bool selectableTileInstantiated = false;

    private void Update()
    {
        // Being a target overrides movable and attackable every frame, so a target never also
        // shows as movable.
        if (target)
        {
            movable = false;
            attackable = false;
        }

        {
            if (!instantiatedSelectableTile)
            {
                if (movable || target)
                {
                    // The marker sits 0.55 above the tile with a fixed world rotation and is not
                    // parented to it, so it does not follow a tile that moves.
                    instantiatedSelectableTile = Instantiate(selectableTilePrefab, this.transform.position + (this.transform.up * 0.55f), Quaternion.Euler(0, 0, 0)); 
                }
            }
            if (!movable && !target)
            {
                Destroy(instantiatedSelectableTile); 
                selectableTileInstantiated = false;
            }
        }
    }

    /// <summary>
    /// Clears search state and adjacency but leaves walkable, preSelectionTarget, isPartOfPath,
    /// child and any arrow. Unity also calls a method named Reset in the editor when the component
    /// is added or reset.
    /// </summary>
    public void Reset()
    {
        adjacencyList.Clear();

        current = false;
        target = false;
        attackable = false;
        movable = false;

        visited = false;
        parent = null;
        distance = 0;
        f = g = h = 0;
    }

    /// <summary>
    /// Only the four straight neighbours one unit away are probed; diagonals are never added.
    /// </summary>
    public void FindNeighbours(float jumpHeight, Tile target)
    {
        Reset();

        CheckTile(Vector3.forward, jumpHeight, target);
        CheckTile(-Vector3.forward, jumpHeight, target);
        CheckTile(Vector3.right, jumpHeight, target);
        CheckTile(-Vector3.right, jumpHeight, target);
    }

    public void CheckTile(Vector3 direction, float jumpHeight, Tile target)
    {
        // The box is 0.5 wide on x and z and 1 + jumpHeight tall; with jumpHeight 2 its half
        // height is 1.5, so tiles up to 1.5 above or below the probe point are found.
        Vector3 halfExtents = new Vector3(0.25f, (1 + jumpHeight) / 2.0f, 0.25f);
        Collider[] colliders = Physics.OverlapBox(this.transform.position + direction, halfExtents);

        foreach (Collider item in colliders)
        {
            Tile tile = item.GetComponent<Tile>();

            if (tile != null && tile.walkable)
            {
                RaycastHit hit;

                // A tile with something within 1 unit above it is skipped as occupied, except the
                // target tile, which is added even when occupied.
                if (!Physics.Raycast(tile.transform.position, Vector3.up, out hit, 1) || tile == target)
                {
                    adjacencyList.Add(tile);
                }
            }
        }
    }

    void OnMouseEnter()
    {
        if (movable)
        {
            tileUnderMouse = this;
            // The null check avoids invoking the event when nothing is subscribed.
            if (OnTileUnderMouseChange != null)
            {
                OnTileUnderMouseChange();
            }
        }
    }

    public void InstantiateArrow()
    {
        if (parent)
        {
            if (!arrowInstantiated)
            {
                // The flag is set before any case is tried, so when no case matches no arrow
                // exists, yet later calls do nothing until DestroyArrow clears the flag.
                arrowInstantiated = true;
                // Components of the normalized directions are compared with 0.1, so only moves
                // along x or z count; a purely vertical difference matches no case.
                Vector3 forwardDirection = (this.transform.position - parent.transform.position).normalized;
                if (!child)
                {
                    // End of path: the main arrow is turned by the step from the parent, e.g.
                    // parent at x 0 and this tile at x 1 give forward x 1 and a -90 degree turn.
                    if (forwardDirection.x > 0.1)
                    {
                        instantiatedArrow = Instantiate(mainArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, -90, 0));
                        return;
                    }
                    if (forwardDirection.x < -0.1)
                    {
                        instantiatedArrow = Instantiate(mainArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 90, 0));
                        return;
                    }
                    if (forwardDirection.z > 0.1)
                    {
                        instantiatedArrow = Instantiate(mainArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 180, 0));
                        return;
                    }
                    if (forwardDirection.z < -0.1)
                    {
                        instantiatedArrow = Instantiate(mainArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 0, 0));
                        return;
                    }
                }
                else
                {
                    Vector3 childDirection = (child.transform.position - this.transform.position).normalized;
                    // Same sign on the same axis for both steps means the path runs straight
                    // through; otherwise a curve piece is chosen from the pair, e.g. forward x 1
                    // then child z 1 gives the curve at 90 degrees.
                    if (childDirection.x > 0.1 && forwardDirection.x > 0.1 || childDirection.x < -0.1 && forwardDirection.x < -0.1)
                    {
                        instantiatedArrow = Instantiate(straightArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 90, 0));
                        return;
                    }
                    if (childDirection.z > 0.1 && forwardDirection.z > 0.1 || childDirection.z < -0.1 && forwardDirection.z < -0.1)
                    {
                        instantiatedArrow = Instantiate(straightArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 0, 0));
                        return;
                    }
                    if (forwardDirection.x > 0.1)
                    {
                        if (childDirection.z > 0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 90, 0));
                            return;
                        }
                        if (childDirection.z < -0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 0, 0));
                            return;
                        }
                    }
                    else if (forwardDirection.x < -0.1)
                    {
                        if (childDirection.z > 0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 180, 0));
                            return;
                        }
                        if (childDirection.z < -0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, -90, 0));
                            return;
                        }
                    }
                    else if (forwardDirection.z > 0.1)
                    {
                        if (childDirection.x > 0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, -90, 0));
                            return;
                        }
                        if (childDirection.x < -0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 0, 0));
                            return;
                        }
                    }
                    else if (forwardDirection.z < -0.1)
                    {
                        if (childDirection.x > 0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 180, 0));
                            return;
                        }
                        if (childDirection.x < -0.1)
                        {
                            instantiatedArrow = Instantiate(curveArrowPrefab, this.transform.position + (this.transform.up * arrowHeight), Quaternion.Euler(0, 90, 0));
                            return;
                        }
                    }
                }
            }
        }
    }

    public void DestroyArrow()
    {
        if (instantiatedArrow)
        {
            Destroy(instantiatedArrow);
        }
        // Cleared even when no arrow exists, so the next InstantiateArrow can draw again.
        arrowInstantiated = false;
    }

    public void InstantiateSelectableUI()
    {
        if (!selectableTileInstantiated)
        {

        }
    }
}
