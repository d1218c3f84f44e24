using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player unit: on its turn it shows its range, draws the path to the hovered tile, walks to the
/// clicked one, then may hit a neighbouring enemy, which ends its turn.
/// </summary>
public class PlayerMove : TacticsMove
{
    // set once a destination is clicked, or the turn is given up, so no more paths are drawn
    [HideInInspector]
    public bool hasSelectedPath = false;
    [HideInInspector]
    public Outline outline;

    List<Tile> visualPath = new List<Tile>();

    void Awake()
    {
        outline = GetComponent<Outline>();
    }

    void OnEnable()
    {
        Tile.OnTileUnderMouseChange += DrawVisualPath;
    }
    void OnDisable()
    {
        Tile.OnTileUnderMouseChange -= DrawVisualPath;
    }

    // base stats plus the run's bonuses
    void Start()
    {
        maxHealth += MainMenu.hpPlus;
        movement += MainMenu.speedPlus;
        damage += MainMenu.damagePlus;
        Init();
    }

    void Update()
    {
        if (!turn)
        {
            return;
        }
        outline.enabled = true;

        if (moving)
        {
            Move();
        }
        else if (!moved)
        {
            FindSelectableTiles();
            CheckMouse();
        }
        else
        {
            // after moving, or after Wait, only an attack is left
            RemoveSelectableTiles();
            CheckAttack();
        }
    }

    Collider ClickedCollider()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            return hit.collider;
        }
        return null;
    }

    void CheckMouse()
    {
        Collider clicked = ClickedCollider();
        if (clicked)
        {
            Tile t = clicked.GetComponent<Tile>();
            if (t && t.movable)
            {
                hasSelectedPath = true;
                CleanVisualPath();
                MoveToTile(t);
            }
        }
    }

    void CheckAttack()
    {
        Collider clicked = ClickedCollider();
        if (clicked && clicked.CompareTag("NPC"))
        {
            TacticsMove enemy = clicked.GetComponent<TacticsMove>();
            if (IsNeighbour(enemy))
            {
                Attack(enemy);
                turnManager.EndTurn();
            }
        }
    }

    //arrows along the path to the tile under the mouse
    void DrawVisualPath()
    {
        if (!turn || moved || hasSelectedPath)
        {
            return;
        }
        CleanVisualPath();
        for (Tile t = Tile.tileUnderMouse; t; t = t.parent)
        {
            visualPath.Add(t);
            t.isPartOfPath = true;
            if (t.parent)
            {
                t.parent.child = t;
            }
        }
        foreach (Tile t in visualPath)
        {
            t.InstantiateArrow();
        }
    }

    public void CleanVisualPath()
    {
        foreach (Tile t in visualPath)
        {
            t.DestroyArrow();
            t.isPartOfPath = false;
            t.child = null;
        }
        visualPath.Clear();
    }
}
