// The scenes, built in code as each one loads, with the public fields wired as the editor would:
// "Menu" holds the AudioManager and the MainMenu; every other name opens the same small board.
// Art is left out: prefabs are blank objects.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds a scene's objects in code each time it loads, since Session hooks Build to
/// SceneManager.sceneLoaded.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Side length of the square board in tiles: Board runs x and z from 0 to 5, which gives 36
    /// squares less the gap at 4,5.
    /// </summary>
    public const int Size = 6;

    /// <summary>
    /// Only the exact name "Menu" builds the menu. Any other name, such as "Level 2_3" from
    /// LevelManager.NextLevel or a scene reloaded by ResetScene, builds the board through Level.
    /// </summary>
    public static void Build(Scene scene)
    {
        if (scene.name == "Menu")
        {
            Menu();
        }
        else
        {
            Level(scene.name);
        }
    }

    /// <summary>
    /// The object is made, then attached to parent, then switched on or off. One made with active
    /// false stays hidden together with any children added under it later, because
    /// activeInHierarchy checks each parent in turn.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The text sits on a new child object of parent, under the given name, which is the name Look
    /// prints it by whenever the text is not empty.
    /// </summary>
    static TextMeshProUGUI Text(string name, string text, Transform parent)
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // a button is an object holding its label
    static GameObject Button(string name, string label, Transform parent, bool active)
    {
        // No Button component is added: the press command calls a component's method by name
        // instead. This object only carries the label, and its active flag shows whether the
        // screen offers it.
        GameObject button = Make(name, parent, active);
        Text(name + "Text", label, button.transform);
        return button;
    }

    static Image Panel(string name, Transform parent, bool active)
    {
        // The Image is what UIGeneral's and UIStatBlock's panel fields hold. Texts made under its
        // transform hide with it while the panel is inactive.
        return Make(name, parent, active).AddComponent<Image>();
    }

    static Sound Sound(string name, float length, bool loop, AudioMixerGroup output)
    {
        // The clip is a blank AudioClip carrying only the name and the length in seconds.
        // AudioManager.Awake copies these fields onto one AudioSource per sound, and Look lists
        // playing sources by this clip name.
        return new Sound { name = name, clip = new AudioClip { name = name, length = length }, volume = 1, pitch = 1, loop = loop, output = output };
    }

    static void Menu()
    {
        // The mixer and the music group are blank objects, and all four sounds, the short Acid and
        // StoneDoor effects too, go to that one group.
        var mixer = new AudioMixer();
        var music = new AudioMixerGroup();
        Make("AudioManager").AddComponent<AudioManager>().sounds = new[]
        {
            Sound("MenuTheme", 120, true, music), Sound("MainTheme", 120, true, music),
            Sound("Acid", 0.5f, false, music), Sound("StoneDoor", 1, false, music),
        };
        MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
        Transform canvas = Make("Canvas").transform;
        menu.volumeSlider = Make("VolumeSlider", canvas).AddComponent<Slider>();
        // Look prints these three lines as "3 | 2 | 1", since it replaces each line break with " |
        // ".
        menu.statsController = Text("StatsText", "3\n2\n1", canvas);
        menu.audioMixer = mixer;
    }

    /// <summary>
    /// Wires the level's managers to each other in both directions and to their UI, all inside this
    /// one call, as the editor would have them before the scene runs.
    /// </summary>
    static void Level(string name)
    {
        TacticsCamera pivot = Make("CameraPivot").AddComponent<TacticsCamera>();
        GameObject camera = Make("Main Camera", pivot.transform);
        // The MainCamera tag is what Camera.main finds, which the hover command and PlayerMove's
        // click raycast both rely on.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(6.5f, 6.5f, -6.5f);
        // Pitched 30 degrees down and yawed -45 degrees from a point past the board's +x, -z side,
        // the camera looks across the board. Orthographic size 6 shows 12 units from top to
        // bottom.
        camera.transform.rotation = Quaternion.Euler(30f, -45f, 0f);
        camera.AddComponent<Camera>().orthographicSize = 6;

        TurnManager turnManager = Make("TurnManager").AddComponent<TurnManager>();
        LevelManager levelManager = Make("LevelManager").AddComponent<LevelManager>();
        UIGeneral ui = Make("UIGeneral").AddComponent<UIGeneral>();
        UIStatBlock statBlock = Make("UIStatBlock").AddComponent<UIStatBlock>();
        Transform canvas = Make("Canvas").transform;

        // the two tutorials with a turn limit: survive it, or win before it
        levelManager.isTurnLimit = name == "Level 5 Tutorial" || name == "Level 6 Tutorial";
        // LevelManager.CheckTurnLimit passes this flag to EndLevel, so reaching the limit wins
        // "Level 5 Tutorial" and loses "Level 6 Tutorial".
        levelManager.isTurnLimitToWin = name == "Level 5 Tutorial";
        // Set for every level but read only while isTurnLimit is true. The check runs after each
        // enemy phase and fires once turnNumber is 3 or more.
        levelManager.turnLimit = 3;
        levelManager.uiGeneral = ui;
        levelManager.turnManager = turnManager;

        ui.levelManager = levelManager;
        ui.turnManager = turnManager;
        // In a fresh level only the Exit button, the objective panel and the turn count start
        // visible; the start, restart, end turn and change unit buttons, the turn banner, the end
        // panel and the character sheet start hidden.
        ui.startLevelObject = Button("StartButton", "Start", canvas, false);
        ui.restartButton = Button("RestartButton", "Restart", canvas, false);
        ui.exitButton = Button("ExitButton", "Exit", canvas, true);
        ui.startTurnUI = Panel("StartTurnUI", canvas, false);
        ui.startTurnText = Text("StartTurnText", "", ui.startTurnUI.transform);
        ui.ObjectiveUI = Panel("ObjectiveUI", canvas, true);
        ui.ObjectiveText = Text("ObjectiveText", "", ui.ObjectiveUI.transform);
        // The end panel is a plain object rather than an Image, with both its texts under it.
        ui.endLevelUI = Make("EndLevelPanel", canvas, false);
        ui.endLevelText = Text("EndLevelText", "", ui.endLevelUI.transform);
        ui.endLevelButtonText = Text("EndLevelButtonText", "", ui.endLevelUI.transform);
        ui.turnCountText = Text("TurnCountText", "Turn: 1", canvas);

        turnManager.uiGeneral = ui;
        turnManager.levelManager = levelManager;
        turnManager.endTurnButton = Button("EndTurnButton", "End Turn", canvas, false);
        turnManager.changeUnitButton = Button("ChangeUnitButton", "Change Unit", canvas, false);

        statBlock.characterSheet = Panel("CharacterSheet", canvas, false);
        statBlock.targetHealth = Text("TargetHealth", "", statBlock.characterSheet.transform);
        statBlock.targetMovement = Text("TargetMovement", "", statBlock.characterSheet.transform);
        statBlock.targetDamage = Text("TargetDamage", "", statBlock.characterSheet.transform);
        // Both icons start hidden, inside a character sheet that is itself hidden.
        statBlock.soldierIcon = Make("SoldierIcon", statBlock.characterSheet.transform, false);
        statBlock.skelletonIcon = Make("SkeletonIcon", statBlock.characterSheet.transform, false);

        // Tiles are built before the units. Each unit's TacticsMove.Init finds the tile under it
        // with a downward ray of length 1 and measures heightOverTile from that tile.
        Board(turnManager);

        // The soldiers stand on squares 0,0 and 1,0 and the skeletons on 1,3 and 4,4. Look prints
        // the players list and then the NPC list, each in this order of adding.
        turnManager.playersList.Add(Unit<PlayerMove>("Soldier 1", "Player", 0, 0, camera.transform));
        turnManager.playersList.Add(Unit<PlayerMove>("Soldier 2", "Player", 1, 0, camera.transform));
        turnManager.npcsList.Add(Unit<NPCMove>("Skeleton 1", "NPC", 1, 3, camera.transform));
        turnManager.npcsList.Add(Unit<NPCMove>("Skeleton 2", "NPC", 4, 4, camera.transform));
    }

    // A 6 by 6 grid at y 0, one square a unit: acid at 2,1; a pressure plate at 0,2 holding a
    // wall on 3,2; a tile at 3,5 that moves east over the gap at 4,5 toward a WayBlocker at 5,5.
    static void Board(TurnManager turnManager)
    {
        // These four blank objects are the prefabs shared by every tile. Copies made from them
        // carry the "(Clone)" suffix, which Look counts as highlights and arrows.
        GameObject mainArrow = Make("Arrow"), straightArrow = Make("StraightArrow"), curveArrow = Make("CurveArrow");
        GameObject highlight = Make("Highlight");
        // Both are set inside the loop, the plate at 0,2 and wallTile at 3,2. Both squares lie
        // inside the grid, so neither is null by the time the loop ends.
        Tile wallTile = null;
        WallActivator plate = null;
        for (int x = 0; x < Size; x++)
        {
            for (int z = 0; z < Size; z++)
            {
                // Square 4,5 gets no object at all, leaving a hole between the moving tile and the
                // WayBlocker.
                if (x == 4 && z == 5)
                {
                    continue;
                }
                GameObject square = Make("Tile " + x + "," + z);
                square.transform.position = new Vector3(x, 0, z);
                // The collider comes before the branch below, so the WayBlocker at 5,5 has one
                // too, though it gets no Tile component.
                square.AddComponent<BoxCollider>();
                Tile tile;
                if (x == 5 && z == 5)
                {
                    square.name = "WayBlocker";
                    square.tag = "WayBlocker";
                    // The WayBlocker skips the "Tile" tag and the prefab fields, having no Tile to
                    // hold them.
                    continue;
                }
                // Every other square is tagged "Tile" and gets exactly one component that is a
                // Tile or a subclass of it.
                square.tag = "Tile";
                if (x == 2 && z == 1)
                {
                    // Only the acid tile is given the TurnManager.
                    DamagingTile acid = square.AddComponent<DamagingTile>();
                    acid.turnManager = turnManager;
                    tile = acid;
                }
                else if (x == 3 && z == 5)
                {
                    MovingTile moving = square.AddComponent<MovingTile>();
                    moving.direction = MovingTile.Direction.East;
                    tile = moving;
                }
                else if (x == 0 && z == 2)
                {
                    tile = plate = square.AddComponent<WallActivator>();
                }
                else
                {
                    tile = square.AddComponent<Tile>();
                }
                // The wall square at 3,2 is a plain Tile, remembered so the plate can be handed it
                // after the loop.
                if (x == 3 && z == 2)
                {
                    wallTile = tile;
                }
                tile.mainArrowPrefab = mainArrow;
                tile.straightArrowPrefab = straightArrow;
                tile.curveArrowPrefab = curveArrow;
                tile.selectableTilePrefab = highlight;
            }
        }
        plate.activableWallTile = wallTile;
        plate.startState = true;
        plate.activableWall = Make("Wall");
        plate.activableWall.tag = "WayBlocker";
        // The wall stands at unit height over square 3,2 with the same box as a unit, so it fills
        // that square the way a unit would. It shares the WayBlocker tag with square 5,5.
        plate.activableWall.transform.position = new Vector3(3, 0.75f, 2);
        plate.activableWall.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
    }

    // a unit stands 0.75 over its tile's centre, its box from the tile's top up to 1
    static T Unit<T>(string name, string tag, int x, int z, Transform camera) where T : TacticsMove, new()
    {
        // The movement component T is added last, after the health bar child exists, because
        // TacticsMove.Init reaches the HealthBar through GetComponentInChildren to set its health.
        GameObject unit = Make(name);
        unit.tag = tag;
        unit.transform.position = new Vector3(x, 0.75f, z);
        unit.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
        Outline outline = unit.AddComponent<Outline>();
        // The outline is yellow for the "Player" tag and red for any other. It starts disabled,
        // and PlayerMove.Update enables it during that unit's turn.
        outline.OutlineColor = tag == "Player" ? Color.yellow : Color.red;
        outline.OutlineMode = Outline.Mode.OutlineVisible;
        outline.OutlineWidth = 6;
        outline.enabled = false;
        GameObject bar = Make(name + " HealthBar", unit.transform);
        bar.AddComponent<Billboard>().cam = camera;
        // This text is what Look reads as the unit's health. Look also leaves it out of the plain
        // text list, because its parent holds a HealthBar.
        bar.AddComponent<HealthBar>().hpText = Text(name + " HP", "", bar.transform);
        return unit.AddComponent<T>();
    }
}
