using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What player and enemy units share: stats, the tiles within reach, walking a path tile by tile,
/// attacking a neighbour and dying.
/// </summary>
public class TacticsMove : MonoBehaviour
{
    public bool turn = false;
    public bool hadTurn = false;
    public bool isDead = false;
    [HideInInspector]
    public bool moved = false;
    [HideInInspector]
    public bool moving = false;

    //stats
    public int maxHealth = 3;
    [HideInInspector]
    public int currentHealth;
    public int movement = 2;
    public int damage = 1;
    public float jumpHeight = 2;

    //Refrences
    protected TurnManager turnManager;
    protected LevelManager levelManager;

    protected List<Tile> selectableTiles = new List<Tile>();
    protected Stack<Tile> path = new Stack<Tile>();
    protected Tile currentTile;
    // how far above the centre of the tile under it the unit stands
    float heightOverTile;

    protected void Init()
    {
        turnManager = FindObjectOfType<TurnManager>();
        levelManager = FindObjectOfType<LevelManager>();
        currentHealth = maxHealth;
        GetComponentInChildren<HealthBar>().SetHealth(currentHealth);
        heightOverTile = transform.position.y - GetTargetTile(gameObject).transform.position.y;
    }

    public Tile GetTargetTile(GameObject target)
    {
        RaycastHit hit;
        if (Physics.Raycast(target.transform.position, Vector3.down, out hit, 1))
        {
            return hit.collider.GetComponent<Tile>();
        }
        return null;
    }

    // target is left in each list even when a unit stands on it, so it can be reached
    protected void ComputeAdjacencyLists(Tile target)
    {
        foreach (Tile tile in FindObjectsOfType<Tile>())
        {
            tile.FindNeighbours(jumpHeight, target);
        }
    }

    //breadth first search: every tile within movement steps becomes movable
    protected void FindSelectableTiles()
    {
        selectableTiles.Clear();
        ComputeAdjacencyLists(null);
        currentTile = GetTargetTile(gameObject);
        if (!currentTile)
        {
            return;
        }
        currentTile.current = true;

        Queue<Tile> process = new Queue<Tile>();
        process.Enqueue(currentTile);
        currentTile.visited = true;

        while (process.Count > 0)
        {
            Tile t = process.Dequeue();
            selectableTiles.Add(t);
            if (t != currentTile)
            {
                t.movable = true;
            }
            if (t.distance < movement)
            {
                foreach (Tile tile in t.adjacencyList)
                {
                    if (!tile.visited)
                    {
                        tile.parent = t;
                        tile.visited = true;
                        tile.distance = 1 + t.distance;
                        process.Enqueue(tile);
                    }
                }
            }
        }
    }

    //the path runs back from the tile through its parents
    public void MoveToTile(Tile tile)
    {
        path.Clear();
        tile.target = true;
        moving = true;

        Tile next = tile;
        while (next != null && next != currentTile)
        {
            path.Push(next);
            next = next.parent;
        }
    }

    //one tile a frame, standing on each
    protected void Move()
    {
        if (path.Count > 0)
        {
            Tile t = path.Pop();
            transform.position = t.transform.position + Vector3.up * heightOverTile;
        }
        else
        {
            RemoveSelectableTiles();
            moving = false;
            moved = true;
        }
    }

    public void RemoveSelectableTiles()
    {
        if (currentTile)
        {
            currentTile.current = false;
            currentTile = null;
        }
        foreach (Tile tile in selectableTiles)
        {
            tile.Reset();
        }
        selectableTiles.Clear();
    }

    // a unit on one of the four neighbouring tiles
    protected bool IsNeighbour(TacticsMove other)
    {
        Tile mine = GetTargetTile(gameObject);
        Tile theirs = GetTargetTile(other.gameObject);
        if (!mine || !theirs)
        {
            return false;
        }
        mine.FindNeighbours(jumpHeight, theirs);
        return mine.adjacencyList.Contains(theirs);
    }

    protected void Attack(TacticsMove target)
    {
        target.currentHealth -= damage;
        target.GetComponentInChildren<HealthBar>().SetHealth(target.currentHealth);
        if (target.currentHealth <= 0 && !target.isDead)
        {
            target.Death(target.gameObject);
        }
    }

    //takes the unit off the board; the level ends when its team is gone
    public void Death(GameObject unit)
    {
        isDead = true;
        RemoveSelectableTiles();
        unit.SetActive(false);
        if (unit.CompareTag("Player"))
        {
            levelManager.deadPlayers++;
        }
        levelManager.CheckTeams();
        if (turn)
        {
            turnManager.EndTurn();
        }
    }
}
