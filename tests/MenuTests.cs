/*
 * Checks the main menu: opening it resets the run but keeps the volume, the load buttons reach
 * their scenes, the stat buttons cap, and SetVolume, QuitGame and the AudioManager behave as
 * tested. Opens presses each load button in turn, looks, then exits to the menu inside one Game,
 * so every button starts from the menu.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuOpensWithTheRunResetAndTheStoredVolume()
    {
        // Static values are set before the menu opens, so the menu's startup has to clear the run
        // values and keep the volume.
        MainMenu.hpPlus = 2;
        MainMenu.levelController = 3;
        MainMenu.volumeSliderValue = -25;
        using var game = new Game();
        string screen = game.Run("look");
        // 3 | 2 | 1 is shown after the reset, even though hpPlus was 2.
        Assert.Contains("text StatsText: 3 | 2 | 1", screen);
        Assert.Contains("slider VolumeSlider: -25", screen);
        Assert.Contains("playing: MenuTheme", screen);
        Assert.Equal(0, MainMenu.hpPlus + MainMenu.levelController);
    }

    static void Opens(string[] buttons, string[] scenes)
    {
        using var game = new Game();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Looks for "scene: Level " plus the expected name in the text printed while that
            // scene was loaded.
            Assert.Contains("scene: Level " + scenes[i], game.Run("press MainMenu.Load" + buttons[i], "look", "press UIGeneral.Exit"));
        }
    }

    [Fact]
    public void TutorialsOpenTheirScenes() =>
        Opens(new[] { "Tutorial1", "Tutorial2", "Tutorial3", "Tutorial4", "Tutorial5", "Tutorial6" },
            new[] { "1 Tutorial", "2 Tutorial", "3 Tutorial", "4 Tutorial", "5 Tutorial", "6 Tutorial" });

    [Fact]
    public void LevelSelectOpensItsScenes() =>
        Opens(new[] { "1_1", "1_2", "1_3", "2_1", "2_2", "2_3", "3_1", "3_2", "3_3" },
            new[] { "1_1", "1_2", "1_3", "2_1", "2_2", "2_3", "3_1", "3_2", "3_3" });

    [Fact]
    public void StatButtonsStopAtTheirCapsAndUnitsStartWithTheBonus()
    {
        using var game = new Game();
        // Eight presses would take HP from 3 to 11 and speed from 2 to 10, yet both show 9. One
        // damage press takes damage from 1 to 2.
        for (int i = 0; i < 8; i++)
        {
            game.Run("press MainMenu.PlusHP", "press MainMenu.PlusSpeed");
        }
        string screen = game.Run("press MainMenu.PlusDamage", "look");
        Assert.Contains("text StatsText: 9 | 9 | 2", screen);
        game.Run("press MainMenu.LoadTutorial2", "wait 0.1");
        TacticsMove soldier = game.Unit("Soldier 1");
        // Current health starts at the raised maximum, not at the base value.
        Assert.Equal(new[] { 9, 9, 9, 2 }, new[] { soldier.maxHealth, soldier.currentHealth, soldier.movement, soldier.damage });
        Assert.Contains("unit Soldier 1 at 0,0 health 9", game.Run("look"));
        // Enemies get no bonus.
        Assert.Equal(3, game.Unit("Skeleton 1").currentHealth);
    }

    [Fact]
    public void VolumeIsStoredOnlyWithAMixer()
    {
        using var game = new Game();
        MainMenu menu = Game.Find<MainMenu>();
        game.Run("press MainMenu.SetVolume -30");
        Assert.True(menu.audioMixer.GetFloat("volume", out float volume));
        Assert.Equal(-30, volume);
        Assert.Equal(-30, MainMenu.volumeSliderValue);
        // Without a mixer, SetVolume leaves the stored value at -30.
        menu.audioMixer = null;
        game.Run("press MainMenu.SetVolume -5");
        Assert.Equal(-30, MainMenu.volumeSliderValue);
    }

    [Fact]
    public void QuitLogsAndEndsTheProgram()
    {
        using var game = new Game();
        Assert.Contains("Quit", game.Run("press MainMenu.QuitGame"));
        Assert.True(game.session.quit);
    }

    [Fact]
    public void OneAudioManagerPlaysAndStopsByNameAcrossLoads()
    {
        using var game = new Game();
        AudioManager audio = Game.Find<AudioManager>();
        game.Run("press MainMenu.LoadStandard", "wait 0.1");
        // An unknown name only logs a warning. Stopping MenuTheme here is undone when Exit brings
        // the menu back.
        audio.Play("Missing");
        audio.Play("Acid");
        audio.Stop("MenuTheme");
        string screen = game.Run("look");
        Assert.Contains("Warning: Sound: Missing not found!", screen);
        Assert.Contains("playing: Acid" + System.Environment.NewLine, screen);
        Assert.Contains("playing: MenuTheme", game.Run("press UIGeneral.Exit", "wait 0.1", "look"));
        // After a trip to a level and back there is still exactly one AudioManager, and it is the
        // same instance.
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Same(audio, Game.Find<AudioManager>());
    }
}
