/*
 * Builds every scene of the game in code and registers each builder with SceneManager by name, so
 * that a later LoadScene of that name runs it. Register has to run first: it makes the shared
 * materials and the prefabs (tile, floating texts, collision effect, bouncer, super power-up), and
 * every builder reads those static fields. Each builder starts by emptying Buttons and then fills
 * it with actions on that scene's MainMenuManager, which the host's click command looks up by
 * label. Level builds the arena and two cars through Car and ties each car to the other. It then
 * hands over to Tutorial or sets up a GameControl; the indicators list collected by Car goes to
 * GameControl.indicators.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds, in code, the scenes that the scripts load by name and the prefabs they instantiate,
/// with the field values the scripts read. Art is a named blank.
/// </summary>
public static class Scenes
{
    /// <summary>The current scene's buttons by label.</summary>
    public static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

    /// <summary>
    /// RedColor and BlueColor tint each car's HUD images and are kept as the dash indicator's
    /// original colour; PowerUpColor tints the crown, the power-up arrows and the power-up
    /// indicator colour.
    /// </summary>
    static readonly Color RedColor = new Color(1, 0.2f, 0.2f), BlueColor = new Color(0.2f, 0.4f, 1), PowerUpColor = new Color(1, 0.9f, 0);
    /// <summary>
    /// These material names are what the host's show command groups the ColorGrid tiles by, giving
    /// counts such as "Blank 3600" on a fresh 60 by 60 grid. Each car gets its own material as
    /// dashColor and the other car's as opponentColor.
    /// </summary>
    static Material blank, red, blue;
    /// <summary>
    /// Set once by Register and only read afterwards, so a scene loaded before Register would find
    /// them null.
    /// </summary>
    static GameObject tile, floatingText, floatingTextVariant, collisionEffect, tempBouncer, superPowerUp;
    /// <summary>
    /// Car adds two objects per car (the opponent arrow and the dash energy image), so a level
    /// collects four. It is cleared at the start of each Level so that a reload does not keep
    /// objects from the previous build.
    /// </summary>
    static readonly List<GameObject> indicators = new List<GameObject>();

    public static void Register()
    {
        (blank, red, blue) = (new Material { name = "Blank" }, new Material { name = "Red" }, new Material { name = "Blue" });
        // The ColorGrid tag is what the host's show command searches for to count tiles. Turning
        // the template into a prefab takes it out of the scene, so only the grid's copies are
        // counted.
        tile = Engine.Prefab(Thing("Tile", Vector3.zero, "ColorGrid"));
        tile.AddComponent<MeshRenderer>().material = blank;
        floatingText = FloatingText("Floating Text");
        floatingTextVariant = FloatingText("Floating Text Variant");
        collisionEffect = Engine.Prefab(new GameObject("Collision Effect", typeof(ParticleSystem)));
        collisionEffect.GetComponent<ParticleSystem>().Play();
        tempBouncer = Engine.Prefab(Thing("Temp Bouncer", Vector3.zero, "Bouncer"));
        Box(tempBouncer, Vector3.one);
        // The same bounce force of 300 is used for the cars and for the tutorial's fixed bouncers.
        tempBouncer.AddComponent<CanBounce>().bounceForce = 300;
        tempBouncer.AddComponent<TempBouncer>();
        superPowerUp = Engine.Prefab(Thing("SuperPowerUp", Vector3.zero, "SuperPowerUp"));
        Box(superPowerUp, Vector3.one).isTrigger = true;
        superPowerUp.AddComponent<Floating>();
        // Registering it under the path "SuperPowerUp" lets
        // Resources.Load<GameObject>("SuperPowerUp") return this prefab. Any other path gives
        // null.
        Resources.Add("SuperPowerUp", superPowerUp);

        // These names must match the strings the scripts pass to LoadScene. Level 1 and Level 2
        // differ only in restrictedPowerUpArea, and Level T only in tutorial.
        SceneManager.Register("Menu", Menu);
        SceneManager.Register("MapSelect", MapSelect);
        SceneManager.Register("Level 1", () => Level(false, false));
        SceneManager.Register("Level 2", () => Level(true, false));
        SceneManager.Register("Level T", () => Level(false, true));
    }

    static void Menu()
    {
        var manager = MenuManager();
        // The keys are the labels that the host's click command joins from its words with single
        // spaces, so "click Map 1" finds "Map 1".
        Buttons["Play"] = manager.PlayGame;
        Buttons["Tutorial"] = manager.PlayTutorial;
        Buttons["Quit"] = manager.Quit;
        // The title starts at y 1300, 500 above the targetPos given to its TitleHandler.
        var title = Image("Title", Color.white, 960, 1300).gameObject.AddComponent<TitleHandler>();
        title.targetPos = new Vector3(960, 800, 0);
        title.speed = 20;
        var music = new GameObject("Music Player", typeof(AudioSource), typeof(MusicDisplay));
        music.GetComponent<AudioSource>().clip = new AudioClip { name = "Drums Only" };
        // The display script gets the same AudioSource that holds the clip, not a separate one.
        music.GetComponent<MusicDisplay>()._Audio__Drums_Only = music.GetComponent<AudioSource>();
        new GameObject("Resolution", typeof(SetResolution));
    }

    static void MapSelect()
    {
        var manager = MenuManager();
        // Each lambda captures this scene's manager. Because every builder clears Buttons first,
        // these are no longer offered once another scene is built.
        Buttons["Map 1"] = () => manager.LoadMap(1);
        Buttons["Map 2"] = () => manager.LoadMap(2);
        Buttons["Back"] = manager.Return;
        Text("Heading", "Select a map", 960, 800);
    }

    /// <summary>
    /// The menu scenes' manager, and the object whose MusicDisplay tag tells the music player to
    /// play on; the player itself is kept through loads, so it does not carry the tag.
    /// </summary>
    static MainMenuManager MenuManager()
    {
        // Every builder goes through here or clears Buttons itself. Otherwise labels from the
        // previous scene would stay clickable.
        Buttons.Clear();
        new GameObject("Music Zone").tag = "MusicDisplay";
        return new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
    }

    /// <summary>
    /// The arena: a 30 by 30 floor with its top at 0, low walls and 60 by 60 tiles half a unit
    /// apart. Red starts at z -8 facing +z, Blue at z 8 facing -z.
    /// </summary>
    static void Level(bool restrictedPowerUpArea, bool tutorial)
    {
        Buttons.Clear();
        indicators.Clear();
        Box(Thing("Floor", new Vector3(0, -0.5f, 0)), new Vector3(30, 1, 30));
        // With the walls centred at ±15.5 and 1 thick, their inner faces lie at ±15, flush with
        // the floor's edges. A length of 32 runs from -16 to 16 and closes the corners.
        foreach (var (x, z) in new[] { (15.5f, 0f), (-15.5f, 0f), (0f, 15.5f), (0f, -15.5f) })
            Box(Thing("Wall", new Vector3(x, 0.5f, z), "Wall"), x == 0 ? new Vector3(32, 1, 1) : new Vector3(1, 1, 32));
        // Starting at -14.75, 60 tiles 0.5 apart reach -14.75 + 59 × 0.5 = 14.75, so the grid is
        // centred on the floor, 0.1 above its top.
        var grid = Thing("Grid", new Vector3(-14.75f, 0.1f, -14.75f)).AddComponent<GridGenerate>();
        (grid.colLength, grid.rowLength, grid.x_space, grid.z_space, grid.prefab) = (60, 60, 0.5f, 0.5f, tile);

        var topCamera = Thing("Top Camera", new Vector3(0, 40, 0)).AddComponent<Camera>();
        // A 90 degree turn about x points the camera's forward from +z to -y, straight down from
        // 40 units up.
        topCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
        // The viewport spans x 0.445 to 0.555 and y 0.1 to 0.3, a small view at the bottom middle
        // that straddles the split between the two car views.
        topCamera.rect = new Rect(0.445f, 0.1f, 0.11f, 0.2f);
        var levelMusic = topCamera.gameObject.AddComponent<AudioSource>();
        levelMusic.clip = new AudioClip { name = "Level Music" };
        levelMusic.Play();

        // Red draws on the left half (screenX 0) with its HUD at x 300; Blue draws on the right
        // half (0.5) with its HUD at 1620. Both are 660 from the middle at 960. In the tutorial
        // inputWaits is false, because no countdown is made there to enable the input.
        var redCar = Car("Red", -8, 0, RedColor, red, blue, 0, 300, topCamera, !tutorial);
        var blueCar = Car("Blue", 8, 180, BlueColor, blue, red, 0.5f, 1620, topCamera, !tutorial);
        // One loop covers both directions, so each car's score manager and opponent arrow point at
        // the other car.
        foreach (var (self, other) in new[] { (redCar, blueCar), (blueCar, redCar) })
        {
            self.scoreManager.opponentScoreDisplayer = other.scoreManager;
            self.playerCam.GetComponent<OpponentIndicator>().opponentTrans = other.transform;
        }
        var crown = Image("Crown", PowerUpColor, 300, 940).gameObject.AddComponent<CrownDisplayer>();
        (crown.player1Score, crown.player2Score) = (redCar.scoreManager, blueCar.scoreManager);
        (crown.pos4Player1, crown.pos4Player2) = (new Vector2(300, 940), new Vector2(1620, 940));
        var middleBar = Image("Middle Bar", Color.white, 960, 540);
        // A 10 wide, 1080 tall bar at x 960 covers the seam between the two half-screen camera
        // views.
        middleBar.rectTransform.sizeDelta = new Vector2(10, 1080);

        // Returning here means Level T gets no GameControl, countdown, clock or end text.
        if (tutorial)
        {
            Tutorial(redCar, blueCar);
            return;
        }
        var control = Thing("GameControl", Vector3.zero).AddComponent<GameControl>();
        control.countDownText = Text("Start Count Down", "3", 960, 540);
        // The countdown's handler and the clock both hold the same GameControl, which is created
        // before either of them.
        control.countDownText.gameObject.AddComponent<StartCountDownHandler>().gameControl = control;
        Text("Clock", "1:00", 960, 1040).gameObject.AddComponent<CountDownClockDisplayer>().gameControl = control;
        control.gameEndText = Text("End Text", "", 960, 700);
        (control.player1ScoreManager, control.player2ScoreManager) = (redCar.scoreManager, blueCar.scoreManager);
        (control.topCamera, control.middleBar, control.originalY) = (topCamera, middleBar.gameObject, 0);
        // ±13 keeps the spawn range 2 units inside the walls' inner faces at ±15.
        control.superPowerUpRange = new Vector2(-13, 13);
        control.restrictedPowerUpArea = restrictedPowerUpArea;
        // The chained assignment gives both fields the value (-5, 5). Vector2 is a struct, so
        // changing one later leaves the other as it is.
        control.superPowerUpRestrictX = control.superPowerUpRestrictZ = new Vector2(-5, 5);
        // ToArray copies the list at this point, after both Car calls have added their two objects
        // each.
        control.indicators = indicators.ToArray();
    }

    /// <summary>
    /// One car with every car script, its camera and its part of the HUD. With inputWaits its
    /// PlayerInput stays off until the start countdown turns it on.
    /// </summary>
    static DashAndCollisionManager Car(string name, float z, float yaw, Color color, Material own, Material opponent,
        float screenX, float hudX, Camera topCamera, bool inputWaits)
    {
        // At y 0.25 the 0.5 tall box's bottom rests on the floor's top at 0.
        var car = Thing(name, new Vector3(0, 0.25f, z), "Player");
        car.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var body = car.AddComponent<Rigidbody>();
        Box(car, new Vector3(1, 0.5f, 1));
        // Head and Mass Center are parented, so their positions are offsets from the car's centre.
        var head = Thing(name + " Head", new Vector3(0, 0.5f, 0), parent: car);
        Thing(name + " Mass Center", new Vector3(0, -0.2f, 0), parent: car).AddComponent<MassCenter>().rb = body;
        var smoke = Thing(name + " Smoke", Vector3.zero, parent: car).AddComponent<ParticleSystem>();

        // The offset is turned by the car's rotation and the camera is not parented. For Blue (yaw
        // 180), (0, 2.5, -6) becomes (0, 2.5, 6), which puts the camera at (0, 2.75, 14), behind a
        // car facing -z. Red's camera sits at z -14.
        var camera = Thing(name + " Camera", car.transform.position + car.transform.rotation * new Vector3(0, 2.5f, -6)).AddComponent<Camera>();
        camera.rect = new Rect(screenX, 0, 0.5f, 1);
        var follow = camera.gameObject.AddComponent<CameraController>();
        (follow.player, follow.playerHead) = (car, head);
        var opponentArrow = camera.gameObject.AddComponent<OpponentIndicator>();
        (opponentArrow.arrow, opponentArrow.selfTransform) = (Image(name + " Opponent Arrow", color, hudX, 540), car.transform);
        var powerUpArrow = camera.gameObject.AddComponent<SuperPowerUpIndicator>();
        powerUpArrow.arrow = Image(name + " Power-Up Arrow", PowerUpColor, hudX, 540);
        // The indicator object is the arrow image's own GameObject.
        powerUpArrow.superPowerUpIndicator = powerUpArrow.arrow.gameObject;

        var score = Text(name + " Score", "Score: 0", hudX, 1000).gameObject.AddComponent<PlayerScoreDisplayer>();
        var input = car.AddComponent<PlayerInput>();
        // Set before any frame runs, so a waiting car ignores every Move, Dash and Horn the host
        // sends until something enables this component.
        input.enabled = !inputWaits;
        var controller = car.AddComponent<CarController>();
        (controller.speedFactor, controller.topCam, controller.powerupSound) = (10, topCamera, new AudioClip { name = "Power Up" });
        (controller.DashIndicator, controller.dashIndicatoriginal, controller.powerUpIndicator) = (Image(name + " Dash Indicator", color, hudX - 100, 80), color, PowerUpColor);
        var dash = car.AddComponent<DashAndCollisionManager>();
        (dash.dashColor, dash.opponentColor, dash.playerCam, dash.TopCam, dash.scoreManager) = (own, opponent, camera, topCamera, score);
        (dash.dashSpeedBar, dash.smokeEffect, dash.bounceSound) = (Image(name + " Dash Speed Bar", color, hudX, 80), smoke, new AudioClip { name = "Bounce" });
        (dash.floatingTextPrefab, dash.floatingText_variantPrefab, dash.speedLimit, dash.dashLimit) = (floatingText, floatingTextVariant, 25, 1.5f);
        var bounce = car.AddComponent<CanBounce>();
        (bounce.bounceForce, bounce.canBeBounced) = (300, true);
        car.AddComponent<ExplodeEffectHandler>().collisionPrefab = collisionEffect;
        car.AddComponent<CanDoubleJump>().jump = 1;
        car.AddComponent<CanDropItems>().item = tempBouncer;
        var horn = car.AddComponent<HornManager>();
        (horn.horn, horn.topCam) = (new AudioClip { name = "Horn" }, topCamera);
        // These names must match the ones the host's Act sends. A "Dash up" reaches OnDash as a
        // canceled phase of the same Dash action.
        Wire(input, "Move", controller.OnMove);
        Wire(input, "Dash", dash.OnDash);
        Wire(input, "Horn", horn.Horn);

        var energy = Image(name + " Dash Energy", color, hudX, 540).gameObject.AddComponent<PlayerDashEnergyDisplayer>();
        (energy.lookAt, energy.offset, energy.playerCam, energy.playerDashManager) = (car.transform, new Vector3(0, 1, 0), camera, dash);
        // Only the opponent arrow and the dash energy image are collected; the power-up arrow,
        // score and dash bars are not.
        indicators.AddRange(new[] { opponentArrow.arrow.gameObject, energy.gameObject });
        return dash;
    }

    /// <summary>Level T: a middle wall between the cars, a bouncer before each, and a walled-in super power-up.</summary>
    static void Tutorial(DashAndCollisionManager redCar, DashAndCollisionManager blueCar)
    {
        var guide = Thing("Tutorial", Vector3.zero);
        var stage1 = guide.AddComponent<Tutorial1>();
        var stage2 = guide.AddComponent<Tutorial2>();
        var last = guide.AddComponent<TutorialManager>();
        (stage1.player1Score, stage1.player2Score) = (last.player1Score, last.player2Score) = (redCar.scoreManager, blueCar.scoreManager);
        stage1.prompt = Text("Prompt 1", "Dash into your bouncer to paint the floor: both score over 10", 960, 900).gameObject;
        stage2.prompt = Text("Prompt 2", "The middle wall is gone: dash into the other car to speed up", 960, 900).gameObject;
        // Centred at x -2.5 and 25 long, the wall spans x -15 to 10, leaving a 5 unit gap on the
        // +x side up to the outer wall's face at 15.
        stage2.middleWall = Thing("Middle Wall", new Vector3(-2.5f, 0.5f, 0), "Wall");
        Box(stage2.middleWall, new Vector3(25, 1, 0.5f));
        (stage2.player1Car, stage2.player2Car) = (redCar.GetComponent<CarController>(), blueCar.GetComponent<CarController>());
        stage2.flashingUIs = new List<GameObject> { Text("Hint Red", "Dash!", 300, 700).gameObject, Text("Hint Blue", "Dash!", 1620, 700).gameObject };
        // Both hints start hidden.
        stage2.flashingUIs.ForEach(hint => hint.SetActive(false));

        last.prompt = Text("Prompt 3", "The super power-up is free: paint over 500 tiles together", 960, 900).gameObject;
        last.endPrompt = Text("End Prompt", "Tutorial done! Press ESC to go back to the menu.", 960, 700).gameObject;
        last.bouncers = Thing("Bouncers", Vector3.zero);
        foreach (var z in new[] { -3f, 3f })
        {
            // The bouncers sit at z ±3, between each car (z ∓8) and the middle wall at z 0, one in
            // front of each car.
            var bouncer = Thing("Bouncer", new Vector3(0, 0.5f, z), "Bouncer", last.bouncers);
            Box(bouncer, Vector3.one);
            bouncer.AddComponent<CanBounce>().bounceForce = 300;
        }
        // At x 12 the power-up lies inside the gap that the middle wall leaves on the +x side.
        Object.Instantiate(superPowerUp, new Vector3(12, 0.3f, 0), Quaternion.identity);
        last.wallToPowerUp = Thing("Power-Up Wall", new Vector3(12, 0.5f, 0), "Wall");
        foreach (var (x, z, size) in new[] { (0f, 1.5f, new Vector3(3, 1, 0.5f)), (0f, -1.5f, new Vector3(3, 1, 0.5f)), (-1.5f, 0f, new Vector3(0.5f, 1, 3)), (1.5f, 0f, new Vector3(0.5f, 1, 3)) })
        {
            // The four sides are placed relative to the parent at (12, 0.5, 0). Two walls 3 long
            // at z ±1.5 and two at x ±1.5 form a closed 3 by 3 box around the power-up.
            Box(Thing("Power-Up Wall Side", new Vector3(x, 0, z), "Wall", last.wallToPowerUp), size);
        }
    }

    /// <summary>An object at the position, which is relative to the parent when there is one.</summary>
    static GameObject Thing(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
    {
        var thing = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so the position is read in the parent's frame. A
        // null parent leaves the object at the root, where that frame is the world.
        thing.transform.parent = parent?.transform;
        thing.transform.localPosition = position;
        return thing;
    }

    static Collider Box(GameObject thing, Vector3 size)
    {
        var box = thing.AddComponent<Collider>();
        // The size is the box's full extent around the object's centre, so the floor's 30 spans
        // -15 to 15.
        box.size = size;
        return box;
    }

    static GameObject FloatingText(string name)
    {
        // Turned into a prefab here, so the template itself is not part of any scene.
        var text = Engine.Prefab(new GameObject(name, typeof(TextMeshPro), typeof(FloatingTextHandler), typeof(Lookat)));
        text.GetComponent<TextMeshPro>().fontSize = 12;
        return text;
    }

    static TextMeshProUGUI Text(string name, string text, float x, float y)
    {
        // Positions here are anchored UI coordinates on a 1920 by 1080 layout, where 960 is the
        // middle used by the middle bar and the centred prompts.
        var label = new GameObject(name, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        (label.text, label.rectTransform.anchoredPosition) = (text, new Vector2(x, y));
        return label;
    }

    static Image Image(string name, Color color, float x, float y)
    {
        var image = new GameObject(name, typeof(RectTransform)).AddComponent<Image>();
        (image.color, image.rectTransform.anchoredPosition) = (color, new Vector2(x, y));
        return image;
    }

    /// <summary>Hands every phase of the action to the handler, as the scene's PlayerInput would.</summary>
    static void Wire(PlayerInput input, string name, Action<InputAction.CallbackContext> handler)
    {
        // The action is found later by this name. Every phase calls the same handler, so for a
        // press the handler runs twice (started, then performed) and must check the context's
        // phase itself.
        var action = new InputAction(name);
        action.started += handler;
        action.performed += handler;
        action.canceled += handler;
        input.currentActionMap.actions.Add(action);
    }
}
