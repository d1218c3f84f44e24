/*
 * Exercises units on the first tutorial board: range highlights and path arrows, walking, attacks,
 * death, the turn buttons, the enemies' turn and the stat sheet. Hover takes a tile's x and z, and
 * look reports unit positions as x,z.
 */
using UnityEngine;
using Xunit;

public class UnitTests
{
    [Fact]
    public void PlayerSeesItsRangeAndPathAndWalksToTheClickedTile()
    {
        using var game = Game.Level();
        // The three highlights stay the same while the arrows follow the path: two steps to 1,1,
        // one to 0,1.
        Assert.Contains("highlights: 3, arrows: 2", game.Run("hover 1 1", "look"));
        Assert.Contains("highlights: 3, arrows: 1", game.Run("hover 0 1", "look"));
        // 2,2 lies outside the range, so the click leaves Soldier 1 at 0,0.
        game.Run("hover 2 2", "click", "wait 0.5");
        Assert.Contains("unit Soldier 1 at 0,0", game.Run("look"));
        // At 0.05 s the soldier is partway along, at 0,1. By 0.5 s it stands on 1,1 and the
        // highlights are cleared.
        string screen = game.Run("hover 1 1", "click", "wait 0.05", "look", "wait 0.5", "look");
        Assert.Contains("unit Soldier 1 at 0,1", screen);
        Assert.Contains("unit Soldier 1 at 1,1 health 3 outlined", screen);
        Assert.Contains("highlights: 0, arrows: 0", screen);
        Assert.True(game.Unit("Soldier 1").moved);
    }

    [Fact]
    public void AttackHitsANeighbourOnceAndEndsTheTurn()
    {
        using var game = Game.Level();
        game.Run("press TurnManager.ChangePlayerTurn", "wait 0.1");
        // From Soldier 2's start the skeleton isn't adjacent, so the click does no damage.
        Assert.Contains("unit Skeleton 1 at 1,3 health 3", game.Run("hover 1 3", "click", "look"));
        game.Run("hover 1 2", "click", "wait 0.5");
        // Two clicks take off only one point (3 to 2), because the first attack ends the unit's
        // turn.
        string screen = game.Run("hover 1 3", "click", "click", "look");
        Assert.Contains("unit Skeleton 1 at 1,3 health 2", screen);
        Assert.True(game.Unit("Soldier 2").hadTurn);
        Assert.True(game.Unit("Soldier 1").turn);
    }

    [Fact]
    public void DeathTakesTheUnitOffTheBoard()
    {
        using var game = Game.Level();
        // Puts the skeleton at 0,1, next to Soldier 1 at 0,0, with one health point. NotMove skips
        // the move, so the click is an attack.
        game.Unit("Skeleton 1").transform.position = new Vector3(0, 0.75f, 1);
        game.Unit("Skeleton 1").currentHealth = 1;
        game.Run("press TurnManager.NotMove", "hover 0 1", "click");
        Assert.True(game.Unit("Skeleton 1").isDead);
        Assert.Contains("unit Skeleton 1 dead", game.Run("look"));
        // Nothing above that tile is hit within 3 units, so the dead skeleton no longer blocks it.
        Assert.False(Physics.Raycast(new Vector3(0, 0, 1), Vector3.up, 3));
        Assert.True(game.Unit("Soldier 2").turn);
    }

    [Fact]
    public void TurnButtonsSwitchWaitAndEndAsTurnManagerHasThem()
    {
        using var game = Game.Level();
        game.Run("press TurnManager.ChangePlayerTurn");
        Assert.True(game.Unit("Soldier 2").turn);
        Assert.False(game.Unit("Soldier 1").turn);
        string screen = game.Run("press TurnManager.NotMove", "look");
        Assert.DoesNotContain("Change Unit", screen);
        // After NotMove a click doesn't move the unit and shows no range.
        Assert.Contains("highlights: 0", game.Run("hover 1 1", "click", "wait 0.2", "look"));
        Assert.Contains("unit Soldier 2 at 1,0", game.Run("look"));
        game.Run("press TurnManager.EndTurn");
        Assert.True(game.Unit("Soldier 1").turn);
        Assert.DoesNotContain("Change Unit", game.Run("look"));
    }

    [Fact]
    public void EnemiesWalkTowardThePlayersHitAndHandTheTurnBack()
    {
        using var game = Game.Level();
        // Soldier 2 walks to 1,2, next to Skeleton 1 at 1,3. The two EndTurns then start the
        // enemies' turn.
        game.Run("press TurnManager.ChangePlayerTurn", "hover 1 2", "click", "wait 0.5", "press TurnManager.EndTurn", "press TurnManager.EndTurn");
        string screen = game.Run("wait 1.5", "look");
        Assert.Contains("unit Soldier 2 at 1,2 health 2", screen);
        // Skeleton 1 is already adjacent, so it stays put and attacks, taking Soldier 2 from 3 to
        // 2.
        Assert.Contains("unit Skeleton 1 at 1,3", screen);
        Assert.Contains("unit Skeleton 2 at 3,3", screen);
        Assert.Contains("text TurnCountText: Turn: 2", screen);
        game.Run("wait 1");
        Assert.True(game.Unit("Soldier 1").turn);
    }

    [Fact]
    public void EnemyWithNoWayToAPlayerStillEndsItsTurn()
    {
        using var game = Game.Level();
        foreach (Tile tile in Object.FindObjectsOfType<Tile>())
        {
            Vector3 p = tile.transform.position;
            // Turns off the whole z=1 row and the tile at 2,0, so the enemies have no path to the
            // players.
            tile.gameObject.SetActive(p.z != 1 && (p.x != 2 || p.z != 0));
        }
        game.Run("press TurnManager.EndTurn", "press TurnManager.EndTurn", "wait 1.5");
        Assert.Contains("unit Skeleton 1 at 1,3 health 3", game.Run("look"));
        // Even a skeleton that can't move ends its turn, and the count reaches 2.
        Assert.Equal(2, Game.Find<TurnManager>().turnNumber);
    }

    [Fact]
    public void StatSheetShowsTheHoveredUnit()
    {
        using var game = Game.Level();
        // Lowered health, so the sheet must show the current value rather than the maximum.
        game.Unit("Skeleton 1").currentHealth = 2;
        string screen = game.Run("hover 1 3", "look");
        Assert.Contains("text TargetHealth: 2/3", screen);
        Assert.Contains("text TargetMovement: 2", screen);
        Assert.True(Game.Find<UIStatBlock>().skelletonIcon.activeSelf);
        // Hovering 3,0 hides the target stats.
        Assert.DoesNotContain("TargetHealth", game.Run("hover 3 0", "look"));
    }
}
