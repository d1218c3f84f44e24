using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy unit: on its turn it walks toward the nearest living player along an A* path, at most
/// its movement, hits the player if it then stands beside it, and ends its turn.
/// </summary>
public class NPCMove : TacticsMove
{
    TacticsMove target;

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (!turn)
        {
            return;
        }

        if (moving)
        {
            Move();
        }
        else if (!moved)
        {
            target = FindNearestPlayer();
            if (!target || !FindPath(GetTargetTile(target.gameObject)))
            {
                turnManager.EndTurn();
            }
        }
        else
        {
            if (IsNeighbour(target))
            {
                Attack(target);
            }
            turnManager.EndTurn();
        }
    }

    TacticsMove FindNearestPlayer()
    {
        TacticsMove nearest = null;
        foreach (TacticsMove player in turnManager.playersList)
        {
            if (!player.isDead && (!nearest || Vector3.Distance(transform.position, player.transform.position) < Vector3.Distance(transform.position, nearest.transform.position)))
            {
                nearest = player;
            }
        }
        return nearest;
    }

    //A*: f = g (steps so far) + h (straight distance to the target); false when no way leads there
    bool FindPath(Tile targetTile)
    {
        ComputeAdjacencyLists(targetTile);
        currentTile = GetTargetTile(gameObject);
        if (!currentTile || !targetTile)
        {
            return false;
        }

        List<Tile> openList = new List<Tile>();
        List<Tile> closedList = selectableTiles;
        openList.Add(currentTile);
        currentTile.h = Vector3.Distance(currentTile.transform.position, targetTile.transform.position);
        currentTile.f = currentTile.h;

        while (openList.Count > 0)
        {
            Tile t = openList[0];
            foreach (Tile open in openList)
            {
                if (open.f < t.f)
                {
                    t = open;
                }
            }
            openList.Remove(t);
            closedList.Add(t);

            if (t == targetTile)
            {
                // stop beside the target, at most movement tiles along the way
                List<Tile> way = new List<Tile>();
                for (Tile step = targetTile.parent; step != currentTile; step = step.parent)
                {
                    way.Insert(0, step);
                }
                int steps = System.Math.Min(way.Count, movement);
                MoveToTile(steps > 0 ? way[steps - 1] : currentTile);
                return true;
            }

            foreach (Tile tile in t.adjacencyList)
            {
                float g = t.g + 1;
                if (closedList.Contains(tile) || (openList.Contains(tile) && g >= tile.g))
                {
                    continue;
                }
                tile.parent = t;
                tile.g = g;
                tile.h = Vector3.Distance(tile.transform.position, targetTile.transform.position);
                tile.f = tile.g + tile.h;
                if (!openList.Contains(tile))
                {
                    openList.Add(tile);
                }
            }
        }
        return false;
    }
}
