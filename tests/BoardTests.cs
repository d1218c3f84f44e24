/*
 * Builds a level with Game.Level for each test and drives it with command strings passed to Run,
 * such as press, hover, click, wait and look. The tests check camera turns, acid damage, moving
 * tiles and the pressure plate's wall. Each level is disposed by its using block, and the
 * way-blocker case builds a second level of its own. Units are put in place by setting their
 * position directly. Results are read from transforms, components or the text that look returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Matches world x and z exactly, so it finds only tiles standing on those whole-number
    /// coordinates; First throws InvalidOperationException when none matches, which fails the test.
    /// </summary>
    static Tile TileAt(int x, int z) =>
        Object.FindObjectsOfType<Tile>().First(t => t.transform.position.x == x && t.transform.position.z == z);

    /// <summary>
    /// Sets the unit's position outright at height 0.75, with no move command or turn involved.
    /// </summary>
    static void Place(Game game, string unit, float x, float z) => game.Unit(unit).transform.position = new Vector3(x, 0.75f, z);

    [Fact]
    public void CameraTurnsAndTogglesTheTopDownViewAndBarsFaceIt()
    {
        using var game = Game.Level();
        Transform cam = Camera.main.transform;
        game.Run("press TacticsCamera.RotateLeft");
        Assert.Equal(-6.5f, cam.position.x, 3);
        game.Run("press TacticsCamera.RotateRight", "press TacticsCamera.CenitalView", "press TacticsCamera.RotateLeft");
        // After turning back right, switching to top-down view and turning left there, the camera
        // sits at 0,10,0 with size 8; each value is rounded to three places before the exact
        // comparison.
        Assert.Equal(new[] { 0f, 10f, 0f, 8f }, new[] { cam.position.x, cam.position.y, cam.position.z, Camera.main.orthographicSize }.Select(v => System.MathF.Round(v, 3)));
        game.Run("press TacticsCamera.CenitalView");
        Assert.Equal(6.5f, cam.position.x, 3);
        Assert.Equal(6, Camera.main.orthographicSize);
        Transform bar = game.Unit("Soldier 1").GetComponentInChildren<HealthBar>().transform;
        // Equal z components of the two forward vectors show that the health bar is turned the
        // same way as the camera.
        Assert.Equal(cam.forward.z, bar.forward.z, 3);
    }

    [Fact]
    public void AcidHurtsOnEnteringOnceAndAtTheTeamsTurnEnd()
    {
        using var game = Game.Level();
        string screen = game.Run("press TurnManager.ChangePlayerTurn", "hover 2 1", "click", "wait 0.5", "look");
        Assert.Contains("unit Soldier 2 at 2,1 health 2", screen);
        Assert.Contains("Acid", screen);
        // Two EndTurn presses bring the turn round again, and health drops from 2 to 1 although
        // the unit has not moved since entering the acid.
        Assert.Contains("unit Soldier 2 at 2,1 health 1", game.Run("press TurnManager.EndTurn", "press TurnManager.EndTurn", "look"));
    }

    [Fact]
    public void MovingTileCarriesItsUnitAndAWayBlockerStopsOrKills()
    {
        using (var game = Game.Level())
        {
            Place(game, "Soldier 1", 3, 5);
            game.Run("press TurnManager.EndTurn", "press TurnManager.EndTurn", "wait 1.5");
            Assert.Equal(4, game.Unit("Soldier 1").transform.position.x);
            // The tile is looked up by its new position, so finding it at x 4 shows that it and
            // its unit moved one step in x together.
            Assert.Equal(4, TileAt(4, 5).transform.position.x);
            game.Run("wait 1", "press TurnManager.EndTurn", "press TurnManager.EndTurn", "wait 1.5");
            Assert.False(Object.FindObjectsOfType<MovingTile>().Any());
        }
        using (var game = Game.Level())
        {
            Place(game, "Soldier 1", 3, 5);
            // Puts the blocker named WayBlocker at x 4 and z 5, where the tile and unit ended up
            // in the first case, so this time the carried unit dies.
            Object.FindObjectsOfType<BoxCollider>().First(b => b.CompareTag("WayBlocker") && b.name == "WayBlocker").transform.position = new Vector3(4, -1, 5);
            game.Run("press TurnManager.EndTurn", "press TurnManager.EndTurn", "wait 1.5");
            Assert.True(game.Unit("Soldier 1").isDead);
        }
    }

    [Fact]
    public void PlateSwitchesTheWallUnlessAUnitHoldsItsTile()
    {
        using var game = Game.Level();
        GameObject wall = Object.FindObjectOfType<WallActivator>().activableWall;
        Place(game, "Soldier 1", 3, 1);
        game.Run("wait 0.1");
        Assert.False(TileAt(3, 2).movable);
        Place(game, "Soldier 2", 0, 2);
        string screen = game.Run("wait 0.1", "look");
        Assert.False(wall.activeSelf);
        Assert.Contains("StoneDoor", screen);
        Assert.True(TileAt(3, 2).movable);
        game.Run("hover 3 2", "click", "wait 0.2");
        Place(game, "Soldier 2", 1, 2);
        game.Run("wait 0.1");
        Assert.False(wall.activeSelf);
        Place(game, "Soldier 1", 3, 1);
        game.Run("wait 0.1");
        Assert.True(wall.activeSelf);
    }
}
