// The game's scene as the Unity scene held it, built in code with the engine stand-in's types.
// Art is a blank placeholder: a sprite that has only a name.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The constructor rebuilds what LogicScript is given in the Unity scene and adds five top-level
/// objects to a new Scene; the prefabs, the text displays and two of the buttons stay outside it.
/// </summary>
public class GameScene
{
    /// <summary>
    /// This is a field initializer, so the Scene becomes the active scene, where Instantiate puts
    /// clones, before the constructor body runs.
    /// </summary>
    public Scene scene = new Scene();
    public LogicScript logic;
    public Button clearLineButton;
    public Button extraLineButton;

    public GameScene(int seed)
    {
        // Seeding first makes every later Random.Range draw repeat for a given seed.
        Random.InitState(seed);

        GameObject logicObject = new GameObject("Logic");
        logicObject.AddComponent<AudioSource>();
        // No script wakes here: Awake comes only from scene.Add at the end, after every field
        // below is set.
        logic = logicObject.AddComponent<LogicScript>();

        // Prefabs are never added to the scene, so only their Instantiate clones are updated,
        // collide or show in the picture.
        logic.backgroundGrid = Prefab("backgroundGrid");
        logic.backgroundGridTrigger = Prefab("backgroundGridTrigger");
        logic.TowerCell = Prefab("TowerCell");
        logic.PathCell = Prefab("PathCell");
        logic.BadCell = Prefab("BadCell");
        logic.BadPath = Prefab("BadPath");
        logic.wall = Prefab("wall");
        logic.upArrow = Prefab("upArrow");
        logic.downArrow = Prefab("downArrow");
        logic.leftArrow = Prefab("leftArrow");
        logic.rightArrow = Prefab("rightArrow");
        logic.blockedPath = Prefab("blockedPath");
        logic.towerCannon = Tower("towerCannon", 1f);
        logic.towerRapid = Tower("towerRapid", 0.3f);

        logic.bullet = Prefab("bullet");
        // Bullets carry the only Rigidbody2D, so every reported overlap involves a bullet; against
        // an enemy it fires when the centres are under 0.02 + 0.1 = 0.12 apart.
        logic.bullet.AddComponent<Rigidbody2D>();
        logic.bullet.AddComponent<Collider2D>().radius = 0.02f;

        logic.enemy = Prefab("enemy");
        logic.enemy.AddComponent<EnemyScript>().kill1 = Clip("kill1");
        logic.enemy.AddComponent<Collider2D>().radius = 0.1f;

        logic.spawn1Prefab = Prefab("spawn");
        logic.spawn1Prefab.AddComponent<AudioSource>();
        spawnScript spawn = logic.spawn1Prefab.AddComponent<spawnScript>();
        spawn.spawnSpriteNormal = new Sprite { name = "spawn" };
        spawn.spawnSpriteActivated = new Sprite { name = "spawnActivated" };
        spawn.audioActivate = Clip("spawnActivate");

        logic.lineClearClip = Clip("lineClear");
        logic.pieceDropClip = Clip("pieceDrop");
        logic.music1 = Clip("music1");
        logic.shoot1 = Clip("shoot1");
        logic.audioLose = Clip("lose");
        logic.audioHealthHit = Clip("healthHit");
        logic.audioNewWave = Clip("newWave");
        logic.audioWinWave = Clip("winWave");
        logic.winSound = Clip("win");
        logic.spawnMove = Clip("spawnMove");
        logic.enemyDeath1 = Clip("enemyDeath1");

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.transform.position = new Vector3(0, 0, -10);
        logic.cameraTransform = cameraObject.transform;
        logic.nextTileOffsetX = 2.4f; // the next-piece panel, right of the board
        logic.nextTileOffsetY = 3f;

        logic.scoreDisplay = Text("scoreDisplay");
        logic.healthDisplay = Text("healthDisplay");
        logic.gameOverScoreDisplay = Text("gameOverScoreDisplay");
        logic.highScoreDisplay = Text("highScoreDisplay");
        logic.messageDisplay = Text("messageDisplay");

        logic.gameOverPopup = new GameObject("gameOverPopup");
        GameOverUIScript gameOverUI = logic.gameOverPopup.AddComponent<GameOverUIScript>();
        gameOverUI.OKbutton = new GameObject("OKbutton").AddComponent<Button>();
        gameOverUI.OKbutton.onClick.AddListener(logic.newGame);
        // The host prints a line whenever a popup's activeSelf changes; while a popup is hidden,
        // its scripts get no Start or Update.
        logic.gameOverPopup.SetActive(false);

        logic.lineClearPopup = new GameObject("lineClearPopup");
        GameObject clearLineObject = new GameObject("clearLineButton");
        clearLineButton = clearLineObject.AddComponent<Button>();
        clearLineButton.onClick.AddListener(logic.buttonClearLine);
        clearLineButton.onClick.AddListener(clearLineObject.AddComponent<ButtonClearLine>().TaskOnClick);
        extraLineButton = new GameObject("extraLineButton").AddComponent<Button>();
        extraLineButton.onClick.AddListener(logic.buttonExtraLine);
        logic.lineClearPopup.SetActive(false);

        // Add order sets the wake order and the Start and Update order of each frame: LogicScript
        // comes first, and clones made later go after these.
        scene.Add(logicObject);
        scene.Add(cameraObject);
        scene.Add(logic.gameOverPopup);
        scene.Add(logic.lineClearPopup);
        scene.Add(clearLineObject);
    }

    /// <summary>
    /// The sprite takes the prefab's name, which Program's legend must contain: the picture looks
    /// the name up with the indexer and throws on a missing one.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return prefab;
    }

    /// <summary>
    /// Program draws the LineRenderer's points as range marks while the renderer is enabled.
    /// </summary>
    static GameObject Tower(string name, float fireRate)
    {
        GameObject prefab = Prefab(name);
        prefab.AddComponent<TowerObject>().fireRate = fireRate;
        prefab.AddComponent<LineRenderer>();
        return prefab;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Program reads each display's text after a frame and prints it when it changes.
    /// </summary>
    static TextMeshProUGUI Text(string name)
    {
        return new GameObject(name).AddComponent<TextMeshProUGUI>();
    }
}
