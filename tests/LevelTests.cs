/*
 * Drives whole levels through Game's text commands and checks scene changes, end-of-level texts
 * and the run counters kept in MainMenu's static fields. Kill removes units by calling Death
 * directly, so a test can reach a win or loss without fighting, and Round ends both sides' turns
 * and waits for the enemies before taking a look. Each test owns its Game in a using block, which
 * puts the console back afterwards. The static counters carry from test to test, and the assembly
 * runs tests one at a time.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Calls Death with the unit's own gameObject and runs no wait, so the next Run sees the state
    /// the death leaves at once.
    /// </summary>
    static void Kill(Game game, params string[] units)
    {
        foreach (string name in units)
        {
            TacticsMove unit = game.Unit(name);
            unit.Death(unit.gameObject);
        }
    }

    /// <summary>
    /// Two EndTurn presses hand the board to the enemies and back. One call moves the turn counter
    /// on by one: from Turn 1, two calls reach Turn 3.
    /// </summary>
    static string Round(Game game) => game.Run("press TurnManager.EndTurn", "press TurnManager.EndTurn", "wait 2.5", "look");

    [Fact]
    public void LevelStartsWithItsObjectiveAndThenThePlayersTurn()
    {
        using var game = new Game();
        // Before StartGame the level shows its start button and objective.
        string screen = game.Run("press MainMenu.LoadTutorial1", "wait 0.1", "look");
        Assert.Contains("text StartButtonText: Start", screen);
        Assert.Contains("text RestartButtonText: Restart", screen);
        Assert.Contains("text ObjectiveText: Objective: Defeat the enemy", screen);
        screen = game.Run("press TurnManager.StartGame", "look");
        Assert.Contains("text StartTurnText: Player's turn", screen);
        // The appended NewLine means MainTheme must end its line, not merely begin a longer name.
        Assert.Contains("playing: MainTheme" + System.Environment.NewLine, screen);
        // The turn isn't granted at once: the banner stays up until the 1.1 s wait, and only then
        // does Soldier 1 get its turn.
        Assert.False(game.Unit("Soldier 1").turn);
        screen = game.Run("wait 1.1", "look");
        Assert.DoesNotContain("Player's turn", screen);
        Assert.Contains("unit Soldier 1 at 0,0 health 3 outlined", screen);
        Assert.True(game.Unit("Soldier 1").turn);
    }

    [Fact]
    public void StandardRunGoesOnTierByTierWithAnUpgradeEachWin()
    {
        using var game = new Game();
        game.Run("press MainMenu.LoadStandard", "wait 0.1");
        for (int tier = 1; tier <= 3; tier++)
        {
            Assert.Equal(tier, MainMenu.levelController);
            // Each tier loads one of three scene variants, so the name is matched, not compared.
            Assert.Matches("^Level " + tier + "_[123]$", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Restart", game.Run("look"));
            Kill(game, "Skeleton 1", "Skeleton 2");
            string screen = game.Run("look");
            Assert.Contains(tier < 3 ? "got upgraded by 1!" : "You finished the demo, congratulations!", screen);
            // The upgrade total equals the tiers won, except on tier 3, which ends the demo
            // without an upgrade: tier 2 gives 2, and tier 3 stays at 2.
            Assert.Equal(tier < 3 ? tier : 2, MainMenu.hpPlus + MainMenu.speedPlus + MainMenu.damagePlus);
            game.Run("press LevelManager.NextLevel", "wait 0.1");
        }
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnitsCarryTheRunsUpgradeToTheNextLevel()
    {
        using var game = new Game();
        game.Run("press MainMenu.LoadStandard", "wait 0.1");
        Kill(game, "Skeleton 1", "Skeleton 2");
        game.Run("press LevelManager.NextLevel", "wait 0.1");
        TacticsMove soldier = game.Unit("Soldier 2");
        // After one win the soldier's three stats add up to 7, which shows that the upgrade
        // reached the new level's units.
        Assert.Equal(7, soldier.maxHealth + soldier.movement + soldier.damage);
    }

    [Fact]
    public void AllPlayersDeadIsALossAndItsButtonGoesToTheMenu()
    {
        using var game = Game.Level();
        Kill(game, "Soldier 1");
        // One death is counted, and the turn moves to the surviving player.
        Assert.Equal(1, Game.Find<LevelManager>().deadPlayers);
        Assert.True(game.Unit("Soldier 2").turn);
        Kill(game, "Soldier 2");
        string screen = game.Run("wait 2", "look");
        Assert.Contains("text EndLevelText: You lost!", screen);
        Assert.Contains("text EndLevelButtonText: Return to menu", screen);
        // After the loss no enemy gets a turn.
        Assert.False(game.Unit("Skeleton 1").turn);
        // On a loss the same NextLevel button leads to the menu.
        game.Run("press LevelManager.NextLevel", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("LoadTutorial5", "Survive until turn 3", "You won!")]
    [InlineData("LoadTutorial6", "Objective: Defeat the enemy before turn 3", "You lost!")]
    public void TurnLimitEndsTheLevel(string level, string objective, string result)
    {
        using var game = Game.Level(level);
        Assert.Contains("text ObjectiveText: " + objective, game.Run("look"));
        // After one round (Turn 2) the level hasn't ended yet.
        Assert.DoesNotContain("EndLevelText", Round(game));
        string screen = Round(game);
        Assert.Contains("text TurnCountText: Turn: 3", screen);
        Assert.Contains("text EndLevelText: " + result, screen);
        Assert.True(Game.Find<LevelManager>().levelDisabled);
        // A disabled level starts no further player turn.
        Assert.DoesNotContain("Player's turn", game.Run("wait 1", "look"));
    }

    [Fact]
    public void RestartReloadsTheLevelAndExitGoesToTheMenu()
    {
        using var game = Game.Level("Load2_1");
        // Moves Soldier 1 off 0,0 first, so the 0,0 seen after Restart shows a real reload.
        game.Run("hover 0 1", "click", "wait 0.5");
        game.Run("press UIGeneral.Restart", "wait 0.1");
        Assert.Equal("Level 2_1", SceneManager.GetActiveScene().name);
        Assert.Contains("unit Soldier 1 at 0,0 health 3", game.Run("look"));
        game.Run("press UIGeneral.Exit", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
