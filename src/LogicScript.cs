/*
 * Runs a falling-block tower-defence game on a cell grid. The player steers pieces of solid and
 * hollow cells and drops them into mainGrid. Raising the stack past wave rows releases enemies,
 * which walk a shortest route to the top computed over open cells, and towers built into pieces
 * shoot the nearest enemy. Each frame, Update lifts the pending piece out of mainGrid, moves it,
 * advances waves, paths, enemies and towers, then writes the piece back and recomputes paths so
 * the drawn route and the placement check see it. The padded pathDirection/pathLength arrays, the
 * piece maps and the parallel tower, enemy and bullet lists are shared by nearly every method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Holds all game state in one MonoBehaviour; most int fields are 0/1 flags rather than bools, and
/// cell visuals are only changed through the cellSet* helpers near the end of the class.
/// </summary>
public class LogicScript : MonoBehaviour
{
    /// <summary>
    /// Side length of the square piece maps and piece cell grids; every piece loop runs 0..3 on
    /// both axes, and generated shapes only use indexes inside this square.
    /// </summary>
    private int pieceGridSize = 4;
    private PlayerControls controls;
    public Transform cameraTransform;

    //variables
    public int startingTopLine = 15;
    public int rowsForWave = 4;
    /// <summary>
    /// Seconds a status message stays on screen before Update blanks messageDisplay.
    /// </summary>
    float messageDelay = 3f;
    private int highScore;
    public int score;
    /// <summary>
    /// Mode switches read by the game loop: tickOn enables updateTick and the tick-mode game over
    /// in writePendingPiece, allOneColor makes every cell of a generated piece share one type.
    /// </summary>
    private playmodeObject playmode = new playmodeObject();

    private int newCellTest = 1;

    /// <summary>
    /// Grid width and height in cells; Start allocates every board array from these once, so they
    /// must not change after Start.
    /// </summary>
    public int sizeX = 20;
    public int sizeY = 40;
    public int playerHealth = 20;
    public int startingHealth = 20;
    /// <summary>
    /// When allOneColor is on, the first piece generated after newGame is forced to type 1 (solid)
    /// instead of a random type.
    /// </summary>
    private int firstPieceOfLevel = 1;

    /// <summary>
    /// Exclusive upper row for upward moves and for drawPath; set to sizeY in Start.
    /// </summary>
    private int topLine;
    /// <summary>
    /// World origin of the next-piece preview; the Y offsets are added to the camera height when
    /// the preview is drawn or moved, so the preview stays fixed on screen.
    /// </summary>
    public float nextTileOffsetX = 10;
    public float nextTileOffsetY = 10;

    //text objects
    private int pause;

    public TextMeshProUGUI scoreDisplay;
    public TextMeshProUGUI healthDisplay;
    public TextMeshProUGUI gameOverScoreDisplay;
    public TextMeshProUGUI highScoreDisplay;
    public TextMeshProUGUI messageDisplay;
    /// <summary>
    /// 1 while messageDisplay shows text; Update clears it messageDelay seconds after messageTimer.
    /// </summary>
    private int showMessage;
    private float messageTimer;

    /// <summary>
    /// Rebuilt by newGame with 106 waves; waveList[waveNumber].row is both the stack height that
    /// triggers the next wave and the row past which an enemy costs the player health.
    /// </summary>
    public List<wave> waveList = new List<wave>();

    /// <summary>
    /// Each GameObject grid holds sprite handles that are destroyed before the cell is redrawn, so
    /// each cell keeps at most one live sprite per layer.
    /// </summary>
    public GameObject[,] pathingGridArray;
    public GameObject[,] nextPieceGridArray;
    public GameObject[,] nextPieceGridArrayBackground;
    public GameObject[,] backgroundGridArray;
    public GameObject[,] activePartsGridArray;
    /// <summary>
    /// Highest row index with any non-empty cell, recomputed in placePiece; it drives the wave
    /// trigger, the camera floor and the spawn height of the next piece.
    /// </summary>
    private int highestBrick;

    public float towerRotationSpeed = 10f;

    private int gameLost;

    /// <summary>
    /// The board: one cellObject per cell, each with a fixed world position set in Start; pieces,
    /// walls and towers are all flags on these cells.
    /// </summary>
    public cellObject[,] mainGrid;
    /// <summary>
    /// Cells of the piece being steered, in piece-local coordinates; cell (x,y) is written to
    /// mainGrid[playerX+x, playerY+y].
    /// </summary>
    public cellObject[,] currentPieceGrid;
    public cellObject[,] nextPieceGrid;
    /// <summary>
    /// Padded by paddingOffset on every side and indexed [x+paddingOffset, y+paddingOffset]; holds
    /// the step an enemy takes from a cell toward the top exit: 1 up, 2 down, 3 left, 4 right, 0 no
    /// route.
    /// </summary>
    public int[,] pathDirection;
    /// <summary>
    /// Piece cell types: 0 empty, 1 solid, 2 hollow; during rotatePiece cells carrying a
    /// current-piece tower are tagged 1000+i or 2000+i, where i is the tower's index in towerList.
    /// </summary>
    public int[,] currentPieceMap;
    public int[,] nextPieceMap;
    private int nextPieceSize;
    /// <summary>
    /// 1 while the range button is held, set and cleared in checkInput.
    /// </summary>
    public int showRanges;
    /// <summary>
    /// Padded like pathDirection; steps from a cell to the top exit, -1 for blocked cells or cells
    /// with no route, and 9999 only as a placeholder while getPaths runs.
    /// </summary>
    private int[,] pathLength;
    /// <summary>
    /// Per-row flags set by checkForClear for rows completed by the latest placement; sized with
    /// padding and cleared by newGame.
    /// </summary>
    private int[] pendingClear;

    /// <summary>
    /// Rows already scored as complete; a row is counted once per game because checkForClear skips
    /// rows listed here, and newGame empties the list.
    /// </summary>
    private List<int> clearedRows = new List<int>();
    /// <summary>
    /// Frames since the last line clear; it counts up to 11 and updateEnemies freezes all enemies
    /// while it is 10 or less, so a clear pauses enemies for about 11 frames. The 999 start lets
    /// enemies move before any clear.
    /// </summary>
    private int clearedTimer = 999;

    /// <summary>
    /// Padded per-cell timer; placePiece sets it to 0 for solid cells of the dropped piece and
    /// newGame resets all entries to -1.
    /// </summary>
    private float[,] towerTimer;

    private float waveTimer;
    /// <summary>
    /// Number of waves triggered so far, which is also the index of the next threshold in waveList;
    /// updateWaves spawns from waves 0..waveNumber-1.
    /// </summary>
    private int waveNumber;
    private int waveTriggered;
    private int waveActive;

    /// <summary>
    /// Set to 1 once wave 4 triggers; only then does placePiece schedule moveSpawnForward.
    /// </summary>
    private int spawnCanMove;
    /// <summary>
    /// Lowest and highest EnemyScript.type among living enemies, recomputed by updateEnemies and
    /// compared by the anti-spam check in Update.
    /// </summary>
    private int lowestWaveEnemyAlive;
    private int highestWaveEnemyAlive;

    /// <summary>
    /// Set by any piece move, rotation, new piece or spawn move; Update redraws the path arrows and
    /// moves the camera once, then clears it.
    /// </summary>
    private int needToUpdateBoardPositions;
    public float bulletSpeed = 500f;
    public float firstWaveTime = 15f;
    public float nextWaveTime = 30f;
    public int piecesUntilWave = 15;
    private int piecesWaveCounter;

    //prefabs
    public GameObject backgroundGrid;
    public GameObject TowerCell;
    public GameObject PathCell;
    public GameObject ClearedCell;
    public GameObject BadCell;
    public GameObject BadPath;
    public GameObject towerCannon;
    public GameObject towerRapid;
    public GameObject backgroundGridTrigger;
    public GameObject backgroundGridNoPlace;
    public GameObject spawn1Prefab;
    public GameObject wall;
    public GameObject upArrow;
    public GameObject downArrow;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject blockedPath;
    public GameObject bullet;
    public GameObject lineClearPopup;
    public GameObject gameOverPopup;
    private int rowsCleared;

    /// <summary>
    /// Z depths that order the sprite layers: towers -0.1, enemies -0.05, background 0.1, path 0.9.
    /// </summary>
    float zLayerTower = -0.1f;
    float zLayerEnemy = -0.05f;
    float zLayerPath = 0.9f;
    float zLayerBackground = 0.1f;

    /// <summary>
    /// enemyList and enemyMovementList are parallel: entry i of the movement list is the per-frame
    /// step of enemy i, so every add or remove must touch both lists at the same index.
    /// </summary>
    public List<GameObject> enemyList = new List<GameObject>();
    public List<Vector3> enemyMovementList = new List<Vector3>();
    public List<GameObject> bulletList = new List<GameObject>();
    public List<GameObject> towerList = new List<GameObject>();

    public GameObject enemy;
    public GameObject enemySpawn;
    /// <summary>
    /// World size of one cell; every tile-to-world conversion multiplies by it, and tower range is
    /// scaled by it.
    /// </summary>
    public float backgroundScale = 0.2f;
    private int tickCounter;
    /// <summary>
    /// Margin added around the padded arrays so lookups one or more cells outside the board stay in
    /// range; padded index = board index + 5.
    /// </summary>
    private int paddingOffset = 5;
    /// <summary>
    /// Seconds between repeated steps while a move key is held; downward moves use a third of it.
    /// </summary>
    public float moveDelay = 0.07f;
    /// <summary>
    /// Seconds between ticks in tick mode; updateTick multiplies it by 0.9 after every 10 placed
    /// pieces.
    /// </summary>
    public float tickSpeed = 0.5f;
    float spawnSpeed = 0.5f;
    public float enemyMoveSpeed = 0.01f;
    float moveSpawnDelay = 0.75f;

    //player
    private int playerX;
    /// <summary>
    /// playerX/playerY give the board cell where piece-local cell (0,0) sits; the piece occupies up
    /// to a 4x4 block above and right of it.
    /// </summary>
    private int playerY;
    private float offsetX;
    private float offsetY;
    private float lastMoveUTime;
    private float lastMoveDTime;
    private float lastMoveLTime;
    private float lastMoveRTime;
    private float lastTickTime;
    private float lastSpawnTime;
    private float moveSpawnTimer;
    private int moveSpawn;
    private int pieceSize;
    /// <summary>
    /// Bounding box of non-zero entries in currentPieceMap, from findPieceBounds; checkMoveFree
    /// uses it to limit which columns and rows it tests.
    /// </summary>
    private int pieceMapHighX;
    private int pieceMapLowX;
    private int pieceMapHighY;
    private int pieceMapLowY;
    private int piecesPlaced;
    private int gameRunning;
    /// <summary>
    /// Movement flags set by input and consumed by updatePlayer; moveDirection is only ever reset
    /// to 0 in this class.
    /// </summary>
    private int moveRight;
    private int moveLeft;
    private int moveDown;
    private int moveRotate;
    private int moveUp;
    private int moveDirection;

    public AudioClip lineClearClip;
    public AudioClip pieceDropClip;
    public AudioClip music1;
    public AudioClip shoot1;
    public AudioClip audioLose;
    public AudioClip audioHealthHit;
    public AudioClip audioNewWave;
    public AudioClip audioWinWave;
    public AudioClip winSound;
    public AudioClip spawnMove;
    public AudioClip enemyDeath1;
    public AudioSource audioSource;
    public float volume = 0.5f;

    /// <summary>
    /// Creating and enabling the input actions here, before Start and the first Update, means
    /// checkInput and updatePlayer can read them from the first frame.
    /// </summary>
    void Awake()
    {
        controls = new PlayerControls();
        controls.Enable();
    }

    // Start is called before the first frame update
    void Start()
    {
        // PlayerPrefs.GetInt returns 0 when no high score has been saved yet.
        highScore = PlayerPrefs.GetInt("highScore");
        // vSync is turned off so targetFrameRate takes effect; enemy speed and clearedTimer
        // advance per frame, so game pace is tied to this 60 fps target.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(music1, volume);

        // The background grid has paddingOffset extra rows, though writeBackground fills only rows
        // 0..sizeY-1.
        backgroundGridArray = new GameObject[sizeX, sizeY + paddingOffset];
        activePartsGridArray = new GameObject[sizeX, sizeY];
        pathingGridArray = new GameObject[sizeX, sizeY];
        nextPieceGridArray = new GameObject[sizeX, sizeY];
        nextPieceGridArrayBackground = new GameObject[sizeX, sizeY];
        mainGrid = new cellObject[sizeX, sizeY];
        currentPieceGrid = new cellObject[pieceGridSize, pieceGridSize];
        nextPieceGrid = new cellObject[pieceGridSize, pieceGridSize];
        // Padded arrays measure (sizeX+10) x (sizeY+10); newGame clears them before use.
        pathDirection = new int[sizeX + paddingOffset * 2, sizeY + paddingOffset * 2];
        pathLength = new int[sizeX + paddingOffset * 2, sizeY + paddingOffset * 2];
        towerTimer = new float[sizeX + paddingOffset * 2, sizeY + paddingOffset * 2];

        // Centres the board horizontally on the origin and places its bottom. Example: sizeX 20,
        // scale 0.2 gives offsetX -2; sizeY 40 gives offsetY -4, but the 24-row cap gives -2.4,
        // and since -4 < -2.4 offsetY becomes -2.4, so taller boards grow upward from y -2.4.
        offsetX = -1 * (backgroundScale * sizeX / 2.0f);
        offsetY = -1 * (backgroundScale * sizeY / 2.0f);
        float tempOffsetY = -1 * (backgroundScale * 24.0f / 2.0f);
        if (offsetY < tempOffsetY) { offsetY = tempOffsetY; }

        // With topLine = sizeY the clamp below never changes it; pieces may use every row.
        startingTopLine = sizeY;
        topLine = startingTopLine;
        if (topLine > sizeY) { topLine = sizeY; }
        currentPieceMap = new int[pieceGridSize, pieceGridSize];
        nextPieceMap = new int[pieceGridSize, pieceGridSize];
        // One flag per row plus padding.
        pendingClear = new int[sizeY + paddingOffset * 2];

        //create background and next piece grid
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                // Background tiles behind the 4x4 next-piece preview; updateNextPieceMapLocation
                // later moves them with the camera.
                Vector2 tempXY = getPositionFromNextTile(x, y);
                GameObject tempObject = Instantiate(backgroundGrid, new Vector3(tempXY.x, tempXY.y, zLayerBackground), Quaternion.identity);
                tempObject.transform.localScale = new Vector3(1, 1, 1);
                nextPieceGridArrayBackground[x, y] = tempObject;
            }
        }

        //create main game grid
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                // Each board cell gets a fixed world position once; later cellSet* calls only
                // change its type, sprite and depth.
                mainGrid[x, y] = new cellObject();
                mainGrid[x, y].setWorldPosition(getPositionFromTile(x, y));
            }
        }

        //create piece grids
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                Vector2 tempXY = getPositionFromNextTile(x, y);
                // Current-piece cells are parked far off screen because the visible copy of the
                // piece is the one written into mainGrid.
                Vector2 tempXYfar = new Vector2(9999f, 9999f);
                currentPieceGrid[x, y] = new cellObject();
                currentPieceGrid[x, y].setWorldPosition(tempXYfar);
                nextPieceGrid[x, y] = new cellObject();
                nextPieceGrid[x, y].setWorldPosition(tempXY);
            }
        }

        // Creates the enemy spawn marker; newGame moves it to tile (5,0) straight away.
        createGameObject(ref enemySpawn, spawn1Prefab, 0, -1, zLayerEnemy + 0.001f);
        // newGame resets the arrays and grids built above, so it must run after all of them exist.
        newGame();
    }

    // Update is called once per frame
    void Update()
    {
        // Input and score display run even while paused or after a loss, which is what lets the
        // menu key unpause.
        checkInput();
        updateUI();

        if(pause == 0 && gameLost == 0 && gameRunning == 1)
        {
            //tick mode hit timer based update, called tick - speeds up as game goes on
            if (playmode.tickOn == 1) { updateTick(); }

            //hide messages after a few seconds
            if(showMessage == 1 && Time.time - messageTimer > messageDelay)
            {
                messageDisplay.text = "";
                showMessage = 0;
                messageTimer = Time.time;
            }

            // Stops at 11, one past the freeze threshold in updateEnemies, so it cannot overflow
            // during long play.
            if(clearedTimer < 11) { clearedTimer++; }
            // Error sprites from last frame are removed and the pending piece is lifted out of
            // mainGrid, so movement, waves and the first getPaths see only placed cells.
            clearAllErrors();

            removePendingPiece();

            updatePlayer();
            updatePendingTowers();
            updateWaves();
            // This first path pass ignores the pending piece, so enemies move along routes through
            // the board as it stands.
            getPaths();
            updateEnemies();
            updateTowers();
            updateWeapons();            

            // The piece goes back into mainGrid and paths are recomputed as if it were placed; the
            // spawn check, placement and the drawn arrows below all use this second result.
            writePendingPiece();

            getPaths();

            // A positive pathLength at the spawn tile means enemies would still have a route to
            // the top with the pending piece in place.
            Vector2Int tempTile = getTileFromPosition(enemySpawn.transform.position);
            int tempPathDir = pathDirection[tempTile.x + paddingOffset, tempTile.y + paddingOffset];
            int tempPathLength = pathLength[tempTile.x + paddingOffset, tempTile.y + paddingOffset];
            if (controls.gameplay.select.triggered)
            {
                // A piece can only be dropped when it rests (cannot move down) and its top row
                // lies inside the board.
                if(checkMoveFree(0) == 0 && playerY + pieceMapHighY < sizeY)
                {
                    if(tempPathLength > 0)
                    {
                        // Placement is refused while living enemies span two or more waves.
                        // Example: enemies of waves 3 and 5 alive gives 5-3=2 and blocks; with no
                        // enemies, highest 0 minus lowest 9999 is negative, so it passes.
                        if(enemyList.Count == 0 || highestWaveEnemyAlive - lowestWaveEnemyAlive < 2)
                        {
                            placePiece();
                        }
                        else
                        {
                            showMessage = 1;
                            messageDisplay.text = "Anti Spam";
                            Debug.Log("Anti Spam - highestWaveEnemyAlive: " + highestWaveEnemyAlive.ToString() + " lowestWaveEnemyAlive: " + lowestWaveEnemyAlive.ToString());
                            messageTimer = Time.time;
                        }

                    }
                }
            }

            // Pending cells turn red when the piece would cut the spawn off from the top.
            if(tempPathDir == 0 || tempPathDir == -1 || tempPathLength == -1) { showErrorPendingPiece(); }
            if(gameRunning == 0) { showErrorPendingPiece(); }

            // Path arrows and camera are rebuilt only on frames where something moved.
            if(needToUpdateBoardPositions == 1)
            {
                needToUpdateBoardPositions = 0;
                updatePath();
                updateCamera();
            }

            checkWin();
            checkLoss();
        }

    }

    void updateUI()
    {
        scoreDisplay.text = score.ToString();
        healthDisplay.text = playerHealth.ToString();
    }

    /// <summary>
    /// Placed towers (isPending 0) fire from their board cell, towers in the steered piece
    /// (isPending 2) fire from their piece cell offset by playerX/playerY, and towers in the
    /// next-piece preview (isPending 1) never fire. fireBullet returns 1 whenever any enemy exists,
    /// even out of range, so the cooldown restarts then too.
    /// </summary>
    void updateTowers()
    {
        rotateGuns();

        for(int i = 0; i < towerList.Count; i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if (tempTowerObject.isPending == 0 && Time.time - tempTowerObject.fireTimer > tempTowerObject.fireRate)
            {
                if (fireBullet(tempTowerObject, tempTowerObject.x, tempTowerObject.y) == 1)
                {
                    tempTowerObject.fireTimer = Time.time;
                }
            }
            if (tempTowerObject.isPending == 2 && Time.time - tempTowerObject.fireTimer > tempTowerObject.fireRate)
            {
                if (fireBullet(tempTowerObject, tempTowerObject.x + playerX, tempTowerObject.y + playerY) == 1)
                {
                    tempTowerObject.fireTimer = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Bullets more than 20 world units from the origin horizontally are destroyed; iterating
    /// backward keeps RemoveAt from skipping the next bullet.
    /// </summary>
    void updateWeapons()
    {
        for (int i = bulletList.Count - 1; i >= 0; i--)
        {
            if(Mathf.Abs(bulletList[i].transform.position.x) > 20)
            {
                Destroy(bulletList[i]);
                bulletList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Held horizontal keys are read only while no vertical move is latched, and held vertical keys
    /// only while no horizontal move is latched; triggered presses and releases latch or clear each
    /// flag.
    /// </summary>
    void updatePlayer()
    {
        //control movement
        //done per button press or hold
        if(moveUp == 0 && moveDown == 0)
        {
            if (controls.gameplay.right.IsPressed())
            {
                moveRight = 1;
                Debug.Log("Right Pressed");
            }
            if (controls.gameplay.left.IsPressed())
            {
                moveLeft = 1;
            }
        }
        if(moveLeft == 0 && moveRight == 0)
        {
            if (controls.gameplay.up.IsPressed())
            {
                moveUp = 1;
            }
            if (controls.gameplay.down.IsPressed())
            {
                moveDown = 1;
            }
        }

        //done per button triggered press
        if (controls.gameplay.right.triggered)
        {
            Debug.Log("Right Triggered");
            moveRight = 1;
        }
        if (controls.gameplay.right.WasReleasedThisFrame())
        {
            Debug.Log("Right Released");
            moveRight = 0;
            if (moveDirection == 4) { moveDirection = 0; }
        }
        if (controls.gameplay.left.triggered)
        {
            moveLeft = 1;
        }
        if (controls.gameplay.left.WasReleasedThisFrame())
        {
            moveLeft = 0;
            if (moveDirection == 3) { moveDirection = 0; }
        }
        if (controls.gameplay.up.triggered)
        {
            moveUp = 1;
        }
        if (controls.gameplay.up.WasReleasedThisFrame())
        {
            moveUp = 0;
            if (moveDirection == 1) { moveDirection = 0; }
        }
        if (controls.gameplay.rotate.triggered)
        {
            moveRotate = 1;
        }
        if (controls.gameplay.down.triggered)
        {
            moveDown = 1;
        }
        if (controls.gameplay.down.WasReleasedThisFrame())
        {
            moveDown = 0;
            if (moveDirection == 2) { moveDirection = 0; }
        }

        //control moving down
        //must be after per frame actions
        if (moveDown == 1 || moveDirection == 2)
        {
            // Downward repeats run three times faster: moveDelay 0.07 gives about 0.023 s between
            // steps.
            if (Time.time - lastMoveDTime > moveDelay / 3.0f)
            {
                lastMoveDTime = Time.time;
                if (checkMoveFree(0) == 1)
                {
                    playerY--;
                    needToUpdateBoardPositions = 1;
                }
            }
        }

        //control moving up
        if (moveUp == 1 || moveDirection == 1)
        {
            if (Time.time - lastMoveUTime > moveDelay)
            {
                lastMoveUTime = Time.time;
                if (checkMoveFree(1) == 1)
                {
                    playerY++;
                    needToUpdateBoardPositions = 1;
                }
            }
        }

        //control moving right
        if (moveRight == 1 || moveDirection == 4)
        {
            if (Time.time - lastMoveRTime > moveDelay)
            {
                lastMoveRTime = Time.time;
                if (checkMoveFree(3) == 1)
                {
                    playerX++;
                    needToUpdateBoardPositions = 1;
                }

                // While a vertical move is active, a horizontal flag is dropped after one step, so
                // sideways input gives single steps rather than a repeat.
                if (moveDown == 1 || moveUp == 1)
                {
                    moveRight = 0;
                }
            }
        }

        //control moving left
        if (moveLeft == 1 || moveDirection == 3)
        {
            if (Time.time - lastMoveLTime > moveDelay)
            {
                lastMoveLTime = Time.time;
                if (checkMoveFree(2) == 1)
                {
                    playerX--;
                    needToUpdateBoardPositions = 1;
                }

                if (moveDown == 1 || moveUp == 1)
                {
                    moveLeft = 0;
                }
            }
        }

        // Rotation is one-shot per press and is skipped when the piece origin is below the board.
        if (moveRotate == 1)
        {
            moveRotate = 0;
            if (playerY > -1)
            {
                rotatePiece();
                needToUpdateBoardPositions = 1;
            }
        }
    }

    /// <summary>
    /// Keeps each current-piece tower sprite on its cell as the piece moves, 0.05 in front of the
    /// tower layer.
    /// </summary>
    void updatePendingTowers()
    {
        for(int i = 0; i < towerList.Count; i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if(tempTowerObject.isPending == 2)
            {
                Vector2Int tempXY = new Vector2Int(playerX + tempTowerObject.x, playerY + tempTowerObject.y);
                Vector2 tempVector2 = getPositionFromTile(tempXY.x, tempXY.y);
                tempTowerObject.transform.position = new Vector3(tempVector2.x, tempVector2.y, zLayerTower - 0.05f);
            }
        }
    }

    /// <summary>
    /// Every 10 placed pieces the tick interval shrinks by 10%: 0.5 s, then 0.45 s, then 0.405 s.
    /// </summary>
    void updateTick()
    {
        if (tickCounter > 9)
        {
            tickSpeed *= 0.9f;
            tickCounter = 0;
        }
        if (Time.time - lastTickTime > tickSpeed)
        {
            lastTickTime = Time.time;
            checkMoveFree(0);
        }
    }

    /// <summary>
    /// A triggered wave starts spawning; at the second wave allOneColor is turned off, and at the
    /// fourth the spawn marker starts advancing after each placement.
    /// </summary>
    void updateWaves()
    {
        if (waveTriggered > 0)
        {
            waveActive = 1;
            waveTriggered = 0;

            if (waveNumber == 2)
            {
                playmode.allOneColor = 0;
            }
            if(waveNumber == 4)
            {
                spawnCanMove = 1;
                enemySpawn.GetComponent<spawnScript>().triggerActivation();
            }
        }

        // Every spawnSpeed seconds one enemy is taken from each triggered wave that still has
        // enemies, so several waves spawn side by side; each new enemy's type is the current
        // waveNumber, not its wave's index.
        if(waveActive > 0 && Time.time - lastSpawnTime > spawnSpeed)
        {
            int tempWavesLeft = 0;
            for(int i = waveNumber-1; i >= 0; i--)
            {
                if (waveList[i].enemyList.Count > 0)
                {
                    lastSpawnTime = Time.time;
                    Vector3 tempVector3 = enemySpawn.transform.position;
                    tempVector3.z = zLayerEnemy;

                    GameObject tempGameobject = Instantiate(enemy, tempVector3, Quaternion.identity);
                    tempGameobject.transform.localScale = new Vector3(1, 1, 1);
                    tempGameobject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                    tempGameobject.transform.parent = this.gameObject.transform;
                    tempGameobject.GetComponent<EnemyScript>().type = waveNumber;
                    enemyList.Add(tempGameobject);
                    enemyMovementList.Add(new Vector3(0, 0, 0));
                    waveList[i].enemyList.RemoveAt(0);
                }

                if(waveList[i].enemyList.Count > 0)
                {
                    tempWavesLeft = 1;
                }
            }
            // Spawning stops once no triggered wave has enemies left, until the next trigger.
            if (tempWavesLeft == 0) { waveActive = 0; }
        }
    }

    /// <summary>
    /// A pending spawn advance from placePiece happens moveSpawnDelay seconds after it was
    /// scheduled.
    /// </summary>
    void updateEnemies()
    {
        if(moveSpawn == 1 && Time.time - moveSpawnTimer > moveSpawnDelay)
        {
            moveSpawnTimer = Time.time;
            moveSpawn = 0;
            moveSpawnForward();
        }

        // All enemy movement and damage is frozen for the frames right after a line clear.
        if(clearedTimer > 10)
        {
            //get enemy movement
            lowestWaveEnemyAlive = 9999;
            highestWaveEnemyAlive = 0;
            int tempEnemyWave = 0;
            int tempBreak = 0;
            for (int i = 0; i < enemyList.Count; i++)
            {
                tempBreak = 0;
                tempEnemyWave = enemyList[i].GetComponent<EnemyScript>().type;
                if (tempEnemyWave < lowestWaveEnemyAlive)
                {
                    lowestWaveEnemyAlive = tempEnemyWave;
                }
                if (tempEnemyWave > highestWaveEnemyAlive)
                {
                    highestWaveEnemyAlive = tempEnemyWave;
                }

                //check for wall impact
                Vector3 tempVector3 = enemyList[i].transform.position;
                Vector2Int tempVector2int = getTileFromPosition(tempVector3);
                if (isInbounds(tempVector2int) && mainGrid[tempVector2int.x, tempVector2int.y].isWall == 1)
                {
                    if (mainGrid[tempVector2int.x, tempVector2int.y].health > 0)
                    {
                        mainGrid[tempVector2int.x, tempVector2int.y].health--;
                        float tempAlpha = mainGrid[tempVector2int.x, tempVector2int.y].health * 0.060f + 0.400f;
                        mainGrid[tempVector2int.x, tempVector2int.y].gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, tempAlpha);

                        Destroy(enemyList[i]);
                        enemyList.RemoveAt(i);
                        enemyMovementList.RemoveAt(i);
                        audioSource.PlayOneShot(enemyDeath1, volume);
                        tempBreak = 1;
                    }
                    // A wall at zero health becomes a plain hollow cell, which drops its wall
                    // flag.
                    if(mainGrid[tempVector2int.x, tempVector2int.y].health == 0)
                    {
                        cellSetHollow(mainGrid[tempVector2int.x, tempVector2int.y]);
                    }
                }

                // An enemy keeps its current step until it passes its tile's centre, then takes
                // that tile's pathDirection; a reversal is allowed at once. Example: moving up
                // while still below the centre, it turns only if the tile says down.
                if (tempBreak == 0)
                {
                    int tempDoMinorMovement = 0;
                    Vector2 tempXY = getPositionFromTile(tempVector2int.x, tempVector2int.y);
                    Vector3 tempTileCenter = new Vector3(tempXY.x, tempXY.y, 0);
                    Vector2 tempCenterDelta = tempVector3 - tempTileCenter;

                    if (enemyMovementList[i].y > 0)
                    {
                        if (tempCenterDelta.y > 0 || pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 2)
                        { //allow fast turn around if pathing down and going up
                            tempDoMinorMovement = 1;
                        }
                    }
                    if (enemyMovementList[i].y < 0)
                    {
                        if (tempCenterDelta.y < 0 || pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 1)
                        { //allow fast turn around if pathing up and going down
                            tempDoMinorMovement = 1;
                        }
                    }
                    if (enemyMovementList[i].x > 0)
                    {
                        if (tempCenterDelta.x > 0 || pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 3)
                        { //allow fast turn around if pathing left and going right
                            tempDoMinorMovement = 1;
                        }
                    }
                    if (enemyMovementList[i].x < 0)
                    {
                        if (tempCenterDelta.x < 0 || pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 4)
                        { //allow fast turn around if pathing right and going left
                            tempDoMinorMovement = 1;
                        }
                    }

                    // A freshly spawned enemy has zero movement, so it takes its tile's direction
                    // on its first frame.
                    if (enemyMovementList[i].x == 0 && enemyMovementList[i].y == 0) { tempDoMinorMovement = 1; }

                    if (tempDoMinorMovement == 1)
                    {
                        if (pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 1)
                        {
                            enemyMovementList[i] = new Vector3(0, enemyMoveSpeed, 0);
                        }
                        if (pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 2)
                        {
                            enemyMovementList[i] = new Vector3(0, -1 * enemyMoveSpeed, 0);
                        }
                        if (pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 3)
                        {
                            enemyMovementList[i] = new Vector3(-1 * enemyMoveSpeed, 0, 0);
                        }
                        if (pathDirection[tempVector2int.x + paddingOffset, tempVector2int.y + paddingOffset] == 4)
                        {
                            enemyMovementList[i] = new Vector3(enemyMoveSpeed, 0, 0);
                        }
                    }
                    tempVector3 += enemyMovementList[i];
                    enemyList[i].transform.position = tempVector3;

                    //check for player collision
                    if (tempVector2int.y > waveList[waveNumber].row - 1)
                    {
                        Destroy(enemyList[i]);
                        enemyList.RemoveAt(i);
                        enemyMovementList.RemoveAt(i);
                        playerHealth--;
                        if (playerHealth < 0) { playerHealth = 0; }
                        audioSource.PlayOneShot(audioHealthHit, volume);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The camera only rises to keep the stack's highest row at least one unit above its centre,
    /// then is clamped to within 2.5 units of the piece; every move also repositions the preview.
    /// </summary>
    void updateCamera()
    {
        //move camera up/down to lowest wall incase of remove
        Vector2 tempVector = getPositionFromTile(0, highestBrick);
        if (tempVector.y - 1 > cameraTransform.position.y)
        {
            cameraTransform.position = new Vector3(cameraTransform.position.x, tempVector.y - 1, cameraTransform.position.z);
            updateNextPieceMapLocation();
        }

        //move camera down if needed
        tempVector = getPositionFromTile(playerX, playerY);
        if (tempVector.y - 5.0f / 2.0f > cameraTransform.position.y)
        {
            cameraTransform.position = new Vector3(cameraTransform.position.x, tempVector.y - 5.0f / 2.0f, cameraTransform.position.z);
            updateNextPieceMapLocation();
        }

        //move camera up if needed
        if (tempVector.y + 5.0f / 2.0f < cameraTransform.position.y)
        {
            cameraTransform.position = new Vector3(cameraTransform.position.x, tempVector.y + 5.0f / 2.0f, cameraTransform.position.z);
            updateNextPieceMapLocation();
        }
    }

    /// <summary>
    /// Preview cells and their backgrounds are placed relative to the camera height so the preview
    /// stays at a fixed screen spot.
    /// </summary>
    void updateNextPieceMapLocation()
    {
        //move the next piece display around to fit the camera
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                Vector2 tempXY = getPositionFromNextTile(x, y);
                tempXY.y += cameraTransform.position.y;
                nextPieceGrid[x, y].setWorldPosition(tempXY);
                nextPieceGridArrayBackground[x, y].transform.position = new Vector3(nextTileOffsetX + x * backgroundScale, cameraTransform.position.y + (nextTileOffsetY + y * backgroundScale), zLayerBackground);
            }
        }
    }

    void debugArray()
    {
        string tempString = "";
        for (int y = sizeY + paddingOffset - 1; y >= 0; y--)
        {
            tempString += "\n";
            for (int x = 0; x < sizeX + paddingOffset; x++) { tempString += ":" + pathDirection[x, y].ToString(); }
        }
        Debug.Log(tempString);
        tempString = "";
        for (int y = sizeY + paddingOffset - 1; y >= 0; y--)
        {
            tempString += "\n";
            for (int x = 0; x < sizeX + paddingOffset; x++) { tempString += ":" + pathLength[x, y].ToString(); }
        }
        Debug.Log(tempString);
    }

    /// <summary>
    /// The menu key toggles pause and the range key is shown only while held. Holding cheatStep1
    /// and pressing cheatStep2 adds a tower to the current piece, cheatStep1 plus resetScore zeroes
    /// the saved high score, and holding cheatStep2 and pressing cheatStep1 adds one to the next
    /// piece.
    /// </summary>
    void checkInput()
    {
        if (controls.gameplay.menu.triggered && pause == 0)
        {
            pause = 1;
        }
        else if (controls.gameplay.menu.triggered && pause == 1)
        {
            pause = 0;
        }

        if (controls.gameplay.quit.triggered)
        {
            Application.Quit();
        }

        if (controls.gameplay.range.triggered)
        {
            showRanges = 1;
        }
        if (controls.gameplay.range.WasReleasedThisFrame())
        {
            showRanges = 0;
        }

        if (controls.gameplay.cheatStep1.IsPressed())
        {

            if (controls.gameplay.cheatStep2.triggered)
            {
                addTowerToCurrentBlock();
            }
            if(controls.gameplay.resetScore.triggered)
            {
                highScore = 0;
                PlayerPrefs.SetInt("highScore", highScore);
                highScoreDisplay.text = highScore.ToString();
            }
        }

        if (controls.gameplay.cheatStep2.IsPressed())
        {
            if (controls.gameplay.cheatStep1.triggered)
            {
                addTowerToNextBlock();
            }
        }
    }

    void checkWin()
    {
    }

    /// <summary>
    /// gameLost makes this run once per game; it also stops the game block in Update, and the high
    /// score is written to PlayerPrefs only when beaten.
    /// </summary>
    void checkLoss()
    {
        if(playerHealth <= 0)
        {
            if(gameLost == 0)
            {
                gameLost = 1;
                audioSource.PlayOneShot(audioLose, volume);


                gameOverPopup.SetActive(true);
                gameOverScoreDisplay.text = score.ToString();

                if (score > highScore)
                {
                    highScore = score;
                    PlayerPrefs.SetInt("highScore", highScore);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds every preview sprite from nextPieceMap: 1 draws a tower cell, 2 a path cell,
    /// anything else a background tile.
    /// </summary>
    void drawNextPiece()
    {
        //draw and remove next piece
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (nextPieceGridArray[x, y])
                {
                    Destroy(nextPieceGridArray[x, y]);
                }
                GameObject tempObject;
                if (nextPieceMap[x, y] == 1)
                {
                    tempObject = Instantiate(TowerCell, new Vector3(nextTileOffsetX + x * backgroundScale, cameraTransform.position.y + (nextTileOffsetY + y * backgroundScale), 0f), Quaternion.identity);
                }
                else if(nextPieceMap[x,y] == 2)
                {
                    tempObject = Instantiate(PathCell, new Vector3(nextTileOffsetX + x * backgroundScale, cameraTransform.position.y + (nextTileOffsetY + y * backgroundScale), 0f), Quaternion.identity);
                }
                else
                {
                    tempObject = Instantiate(backgroundGrid, new Vector3(nextTileOffsetX + x * backgroundScale, cameraTransform.position.y + (nextTileOffsetY + y * backgroundScale), 0f), Quaternion.identity);
                }
                tempObject.transform.localScale = new Vector3(1, 1, 1);
                nextPieceGridArray[x, y] = tempObject;

            }
        }
    }

    /// <summary>
    /// Rebuilds board sprites from cell flags, choosing the red BadCell/BadPath sprites for cells
    /// marked with errorCell.
    /// </summary>
    void drawGridPieces()
    {
        //draw and remove placed pieces
        for(int y = 0; y < sizeY; y++)
        {
            for(int x = 0; x < sizeX; x++)
            {
                if(activePartsGridArray[x, y])
                {
                    Destroy(activePartsGridArray[x, y]);
                }
                GameObject tempObject;
                if(mainGrid[x,y].errorCell == 0)
                {
                    if(mainGrid[x,y].isSolid == 1)
                    {
                        tempObject = Instantiate(TowerCell, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerTower), Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        activePartsGridArray[x, y] = tempObject;
                    }

                    if (mainGrid[x, y].isHollow == 1)
                    {
                        if (mainGrid[x, y].isWall == 1)
                        {
                            tempObject = Instantiate(wall, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerTower+0.01f), Quaternion.identity);
                            tempObject.transform.localScale = new Vector3(1, 1, 1);
                            activePartsGridArray[x, y] = tempObject;
                        }
                        tempObject = Instantiate(PathCell, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerTower), Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        activePartsGridArray[x, y] = tempObject;
                    }
                }


                if (mainGrid[x, y].errorCell == 1)
                {
                    if (mainGrid[x, y].isSolid == 1)
                    {
                        tempObject = Instantiate(BadCell, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerTower), Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        activePartsGridArray[x, y] = tempObject;
                    }

                    if (mainGrid[x, y].isHollow == 1)
                    {
                        tempObject = Instantiate(BadPath, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerTower), Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        activePartsGridArray[x, y] = tempObject;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys all arrows, redraws the route from the spawn tile, then removes the arrow on the
    /// spawn tile itself so the spawn sprite is not covered.
    /// </summary>
    void updatePath()
    {
        //draw and remove path pieces
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                if (pathingGridArray[x, y])
                {
                    Destroy(pathingGridArray[x, y]);
                }
            }
        }

        Vector2Int tempVecEnemy = getTileFromPosition(enemySpawn.transform.position);
        drawPath(tempVecEnemy.x, tempVecEnemy.y);

        //remove blockers
        if (pathingGridArray[tempVecEnemy.x, tempVecEnemy.y])
        {
            Destroy(pathingGridArray[tempVecEnemy.x, tempVecEnemy.y]);
        }
    }

    /// <summary>
    /// Follows pathDirection from a cell, placing an arrow and recursing into the next cell, until
    /// it reaches a cell with direction 0, a solid cell, or a row outside 0..topLine-1. The top row
    /// points up, so the walk ends when it steps to row topLine.
    /// </summary>
    void drawPath(int x, int y)
    {
        if (y >= 0 && y <= topLine - 1)
        {
            if (mainGrid[x, y].isEmpty || mainGrid[x, y].isHollow == 1)
            {
                GameObject tempObject;

                Vector3 tempVector3 = new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, -0.01f);
                Color tempColor = new Color(1.0f, 0.0f, 0.0f, 0.75f);

                if (pathDirection[x + paddingOffset, y + paddingOffset] == 0 && y >= 0)
                {
                    tempObject = Instantiate(blockedPath, tempVector3, Quaternion.identity);
                    tempObject.transform.localScale = new Vector3(1, 1, 1);
                    tempObject.GetComponent<SpriteRenderer>().color = tempColor;
                    pathingGridArray[x, y] = tempObject;
                }
                if (pathDirection[x + paddingOffset, y + paddingOffset] == 1)
                {
                    if (y >= 0)
                    {
                        tempObject = Instantiate(upArrow, tempVector3, Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        tempObject.GetComponent<SpriteRenderer>().color = tempColor;
                        pathingGridArray[x, y] = tempObject;
                    }

                    if (y <= topLine-1) { drawPath(x, y + 1); }
                }
                if (pathDirection[x + paddingOffset, y + paddingOffset] == 2)
                {
                    if (y >= 0)
                    {
                        tempObject = Instantiate(downArrow, tempVector3, Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        tempObject.GetComponent<SpriteRenderer>().color = tempColor;
                        pathingGridArray[x, y] = tempObject;
                    }

                    if (y <= topLine-1) { drawPath(x, y - 1); }
                }
                if (pathDirection[x + paddingOffset, y + paddingOffset] == 3)
                {
                    if (y >= 0)
                    {
                        tempObject = Instantiate(leftArrow, tempVector3, Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        tempObject.GetComponent<SpriteRenderer>().color = tempColor;
                        pathingGridArray[x, y] = tempObject;
                    }

                    if (y <= topLine-1) { drawPath(x - 1, y); }
                }
                if (pathDirection[x + paddingOffset, y + paddingOffset] == 4)
                {
                    if (y >= 0)
                    {
                        tempObject = Instantiate(rightArrow, tempVector3, Quaternion.identity);
                        tempObject.transform.localScale = new Vector3(1, 1, 1);
                        tempObject.GetComponent<SpriteRenderer>().color = tempColor;
                        pathingGridArray[x, y] = tempObject;
                    }

                    if (y <= topLine-1) { drawPath(x + 1, y); }
                }
            }
        }
    }

    /// <summary>
    /// Turns each tower in the board or current piece toward the nearest enemy by squared distance;
    /// the angle is atan2 in degrees about the z axis, so an enemy straight above gives 90.
    /// </summary>
    void rotateGuns()
    {
        //find gun and enemies
        for (int i = 0; i < towerList.Count; i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if(tempTowerObject.isPending != 1)
            {
                Transform closestEnemy = null;
                float tempShortestDistance = Mathf.Infinity;
                Vector3 tempVector = getPositionFromTile(tempTowerObject.x, tempTowerObject.y);
                if(tempTowerObject.isPending == 2)
                {
                    tempVector = getPositionFromTile(tempTowerObject.x+ playerX, tempTowerObject.y+ playerY);
                }

                for (int j = 0; j < enemyList.Count; j++)
                {
                    Transform tempEnemy = enemyList[j].transform;
                    Vector3 tempToEnemy = tempEnemy.position - tempVector;
                    float tempSqrDistance = tempToEnemy.sqrMagnitude;

                    if (tempSqrDistance < tempShortestDistance)
                    {
                        tempShortestDistance = tempSqrDistance;
                        closestEnemy = tempEnemy;
                    }

                }
                if (closestEnemy != null)
                {
                    Vector3 tempDirection = (closestEnemy.position - tempVector).normalized;
                    tempTowerObject.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(tempDirection.y, tempDirection.x) * Mathf.Rad2Deg, Vector3.forward);
                }
            }
        }
    }

    /// <summary>
    /// Relaxes shortest paths from one open cell. Any open neighbour whose length is more than this
    /// cell's length + 1 gets that length and a direction pointing back toward this cell, then is
    /// relaxed in turn. Example: cell (3,10) at length 5 and open cell (3,9) at 9999 gives (3,9)
    /// length 6 and direction 1 (step up).
    /// </summary>
    void recursivePathLabel(int x, int y)
    {
        if (x < 0 || y < 0 || x >= sizeX || y >= sizeY) { return; } //off grid, end
        if (y > 0) //can check down
        {
            if(mainGrid[x, y - 1].isEmpty || mainGrid[x, y-1].isHollow == 1)
            {
                if (pathLength[x + paddingOffset, y - 1 + paddingOffset] > pathLength[x + paddingOffset, y + paddingOffset] + 1)
                {
                    pathLength[x + paddingOffset, y - 1 + paddingOffset] = pathLength[x + paddingOffset, y + paddingOffset] + 1;
                    pathDirection[x + paddingOffset, y - 1 + paddingOffset] = 1;
                    recursivePathLabel(x, y - 1);
                }
            }
        }
        if(x < sizeX - 1) //can check right
        {
            if (mainGrid[x+1, y].isEmpty || mainGrid[x+1, y].isHollow == 1)
            {
                if (pathLength[x + 1 + paddingOffset, y + paddingOffset] > pathLength[x + paddingOffset, y + paddingOffset] + 1)
                {
                    pathLength[x + 1 + paddingOffset, y + paddingOffset] = pathLength[x + paddingOffset, y + paddingOffset] + 1;
                    pathDirection[x + 1 + paddingOffset, y + paddingOffset] = 3;
                    recursivePathLabel(x+1, y);
                }
            }
        }
        if(x > 0) //can check left
        {
            if (mainGrid[x-1, y].isEmpty || mainGrid[x-1, y].isHollow == 1)
            {
                if (pathLength[x - 1 + paddingOffset, y + paddingOffset] > pathLength[x + paddingOffset, y + paddingOffset] + 1)
                {
                    pathLength[x - 1 + paddingOffset, y + paddingOffset] = pathLength[x + paddingOffset, y + paddingOffset] + 1;
                    pathDirection[x - 1 + paddingOffset, y + paddingOffset] = 4;
                    recursivePathLabel(x - 1, y);
                }
            }
        }
        if(y < sizeY - 1) //can check up
        {
            if (mainGrid[x, y+1].isEmpty || mainGrid[x, y+1].isHollow == 1)
            {
                if (pathLength[x + paddingOffset, y + 1 + paddingOffset] > pathLength[x + paddingOffset, y + paddingOffset] + 1)
                {
                    pathLength[x + paddingOffset, y + 1 + paddingOffset] = pathLength[x + paddingOffset, y + paddingOffset] + 1;
                    pathDirection[x + paddingOffset, y + 1 + paddingOffset] = 2;
                    recursivePathLabel(x, y + 1);
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds pathLength and pathDirection for the whole board from mainGrid: open means empty or
    /// hollow, and solid cells block.
    /// </summary>
    void getPaths()
    {
        //clear the tile direction and length checking
        for (int y = 0; y < sizeY + paddingOffset * 2; y++)
        {
            for(int x = 0; x < sizeX + paddingOffset * 2; x++)
            {
                pathLength[x, y] = -1;
            }
        }

        //label (start) from the bottom of the open defence area
        for(int x = paddingOffset; x < sizeX + paddingOffset; x++)
        {
            // Scans each column from the top down: open cells reached without passing a blocked
            // cell get direction up and their distance to the top exit; example with sizeY 40, top
            // padded row 44 gets 1 and padded row 40 gets 5.
            int tempOpenToTop = 1;
            for (int y = sizeY + paddingOffset -1; y > paddingOffset-1; y--)
            {
                if (x >= paddingOffset && y >= paddingOffset && x < paddingOffset + sizeX && y < paddingOffset + sizeY)
                {
                    if (mainGrid[x - paddingOffset, y - paddingOffset].isEmpty || mainGrid[x - paddingOffset, y - paddingOffset].isHollow == 1)
                    {
                        if (tempOpenToTop == 1)
                        {
                            pathDirection[x, y] = 1;
                            pathLength[x, y] = sizeY + paddingOffset - y;
                        }
                        else if (tempOpenToTop == 0)
                        {
                            // Open cells below a blocker start with no direction and the 9999
                            // placeholder so the relaxation pass can lower them.
                            pathDirection[x, y] = 0;
                            pathLength[x, y] = 9999;
                        }
                    }
                    else
                    {
                        tempOpenToTop = 0;
                        pathLength[x, y] = -1;
                    }
                }
                else
                {
                    tempOpenToTop = 0;
                    pathLength[x, y] = -1;
                }
            }
        }

        //get path
        //run recursive on all spots from bottom up
        //this should find the short path quickly and cut off other aggregated paths
        for (int x = 0; x < sizeX; x++)
        {
            // Every open cell is used as a relaxation source; recursivePathLabel only rewrites a
            // neighbour when it finds a shorter route, so the order affects speed, not the final
            // lengths.
            for(int y = sizeY - 1; y >= 0; y--)
            {
                if (mainGrid[x, y].isEmpty || mainGrid[x, y].isHollow == 1)
                {
                    recursivePathLabel(x, y);
                }
            }
        }

        //clean
        for (int x = paddingOffset; x < sizeX + paddingOffset; x++)
        {
            for (int y = sizeY + paddingOffset - 1; y > paddingOffset - 1; y--)
            {
                // Open cells still at 9999 have no route to the top and end as -1 with direction
                // 0.
                if(pathLength[x, y] == 9999)
                {
                    pathLength[x, y] = -1;
                }
            }
        }
    }

    /// <summary>
    /// Starts the next piece at column sizeX/2 (10 for sizeX 20) and two rows above the highest
    /// brick, clamped between row 6 and sizeY. The preview piece becomes current, its towers move
    /// from isPending 1 to 2, and the piece is written into mainGrid before a new preview is
    /// generated.
    /// </summary>
    void newPiece()
    {
        //set the pending function to the new piece
        playerX = Mathf.FloorToInt(sizeX / 2);
        playerY = topLine - 1 - 3;
        playerY = highestBrick + 2;
        if(playerY < 6) { playerY = 6; }
        if (playerY > sizeY) { playerY = sizeY; }

        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                // pieceSize is reassigned on every pass of this loop but holds the same value each
                // time.
                currentPieceMap[x, y] = nextPieceMap[x, y];
                pieceSize = nextPieceSize;
                cellCopyTypeAtoB(nextPieceGrid[x,y], currentPieceGrid[x,y]);
            }
        }

        for(int i = 0; i < towerList.Count; i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if (tempTowerObject.isPending == 1)
            {
                tempTowerObject.isPending = 2;
            }
        }
        writePendingPiece();
        
        //find the bounds of the current shape
        findPieceBounds();

        generateNextPiece();
        needToUpdateBoardPositions = 1;
    }
    /// <summary>
    /// Random.Range(int,int) excludes its maximum, so shapes are 0..6 and each cell is 1 (solid) or
    /// 2 (hollow) at random. nextPieceSize is the square side rotatePiece turns within: 4 for the
    /// line, 2 for the square, 3 for the rest.
    /// </summary>
    void generateNextPiece()
    {
        //clear next piece grid
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                nextPieceMap[x, y] = 0;
            }
        }

        //generate some random shape
        int tempShapeIndex = UnityEngine.Random.Range(0, 7);
        if (tempShapeIndex == 0)
        {
            //blade
            nextPieceMap[2, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 2] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 3] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 4;
        }
        if (tempShapeIndex == 1)
        {
            //square
            nextPieceMap[0, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[0, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 2;
        }
        if (tempShapeIndex == 2)
        {
            //L one type
            nextPieceMap[1, 2] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 3;
        }
        if (tempShapeIndex == 3)
        {
            //L two type
            nextPieceMap[1, 2] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[0, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 3;
        }
        if (tempShapeIndex == 4)
        {
            //T
            nextPieceMap[0, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 3;
        }
        if (tempShapeIndex == 5)
        {
            //S
            nextPieceMap[0, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 2] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 3;
        }
        if (tempShapeIndex == 6)
        {
            //Z
            nextPieceMap[0, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 1] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[1, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceMap[2, 0] = UnityEngine.Random.Range(1, 3);
            nextPieceSize = 3;
        }

        // In one-colour mode all filled cells share one random type, and the first piece of a game
        // is forced to solid.
        if(playmode.allOneColor == 1)
        {
            int tempColor = UnityEngine.Random.Range(1, 3);
            if(firstPieceOfLevel == 1)
            {
                firstPieceOfLevel = 0;
                tempColor = 1;
            }
            for(int y = 0; y < pieceGridSize; y++)
            {
                for (int x = 0; x < pieceGridSize; x++)
                {
                    if (nextPieceMap[x, y] > 0) { nextPieceMap[x, y] = tempColor; }
                }
            }
        }

        //set the corresponding grids
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                // Cell grid types follow the map: 0 empty, 1 solid, 2 hollow; this replaces every
                // preview cell, including any tower or wall from the previous preview.
                if (nextPieceMap[x, y] == 0) { cellSetEmpty(nextPieceGrid[x, y]); }
                if (nextPieceMap[x, y] == 1)
                {
                    cellSetSolid(nextPieceGrid[x, y]);
                }
                if (nextPieceMap[x, y] == 2)
                {
                    cellSetHollow(nextPieceGrid[x, y]);
                }
            }
        }
    }

    /// <summary>
    /// Picks the first preview cell, solid cells first and then hollow ones, each scanned row by
    /// row, that has no preview tower and is not already a wall. A hollow pick becomes a wall; a
    /// solid pick becomes a tower cell with a cannon or rapid tower at 50/50, registered with
    /// isPending 1 at piece-local coordinates.
    /// </summary>
    void addTowerToNextBlock()
    {
        List<Vector2Int> tempSpotList = new List<Vector2Int>();

        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (nextPieceMap[x, y] == 1)
                {
                    tempSpotList.Add(new Vector2Int(x, y));
                }
            }
        }
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (nextPieceMap[x, y] == 2)
                {
                    tempSpotList.Add(new Vector2Int(x, y));
                }
            }
        }

        int tempSpotTaken = 0;
        int tempChosenPos = -1;
        for (int i = 0; i < tempSpotList.Count; i++)
        {
            tempSpotTaken = 0;
            for (int j = 0; j < towerList.Count; j++)
            {
                TowerObject tempTowerObject = towerList[j].GetComponent<TowerObject>();
                if (tempTowerObject.isPending == 1)
                {
                    if (tempTowerObject.x == tempSpotList[i].x)
                    {
                        if (tempTowerObject.y == tempSpotList[i].y)
                        {
                            tempSpotTaken = 1;
                        }
                    }
                }
            }

            if(nextPieceGrid[tempSpotList[i].x,tempSpotList[i].y].isWall == 1) { tempSpotTaken = 1; }

            if (tempSpotTaken == 0)
            {
                tempChosenPos = i;
                break;
            }
        }
        // If every filled cell is taken, nothing is added.
        if (tempChosenPos > -1)
        {
            if (nextPieceMap[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y] == 2)
            {
                //set a wall
                cellSetWall(nextPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y]);
            }

            if (nextPieceMap[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y] == 1)
            {
                //add a tower
                cellSetTower(nextPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y]);
                Vector3 tempVector3 = new Vector3(nextTileOffsetX + tempSpotList[tempChosenPos].x * backgroundScale, nextTileOffsetY + tempSpotList[tempChosenPos].y * backgroundScale, -0.25f);
                GameObject tempTower;
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    tempTower = Instantiate(towerCannon, tempVector3, Quaternion.identity);
                    nextPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y].towerType = 1;
                }
                else
                {
                    tempTower = Instantiate(towerRapid, tempVector3, Quaternion.identity);
                    nextPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y].towerType = 2;
                }
                tempTower.transform.localScale = new Vector3(1, 1, 1);
                tempTower.transform.parent = this.gameObject.transform;

                TowerObject tempTowerObject = tempTower.GetComponent<TowerObject>();
                tempTowerObject.x = tempSpotList[tempChosenPos].x;
                tempTowerObject.y = tempSpotList[tempChosenPos].y;
                tempTowerObject.isPending = 1;

                towerList.Add(tempTower);
            }
        }
    }
    /// <summary>
    /// Same selection as addTowerToNextBlock but on the steered piece; new towers get isPending 2,
    /// and updatePendingTowers moves their sprites onto the piece from the next frame.
    /// </summary>
    void addTowerToCurrentBlock()
    {
        List<Vector2Int> tempSpotList = new List<Vector2Int>();

        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceMap[x, y] == 1)
                {
                    tempSpotList.Add(new Vector2Int(x, y));
                }
            }
        }
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceMap[x, y] == 2)
                {
                    tempSpotList.Add(new Vector2Int(x, y));
                }
            }
        }

        int tempSpotTaken = 0;
        int tempChosenPos = -1;
        for (int i = 0; i < tempSpotList.Count; i++)
        {
            tempSpotTaken = 0;
            for (int j = 0; j < towerList.Count; j++)
            {
                TowerObject tempTowerObject = towerList[j].GetComponent<TowerObject>();
                if (tempTowerObject.isPending == 2)
                {
                    if (tempTowerObject.x == tempSpotList[i].x)
                    {
                        if (tempTowerObject.y == tempSpotList[i].y)
                        {
                            tempSpotTaken = 1;
                        }
                    }
                }
            }

            if (currentPieceGrid[tempSpotList[i].x, tempSpotList[i].y].isWall == 1) { tempSpotTaken = 1; }

            if (tempSpotTaken == 0)
            {
                tempChosenPos = i;
                break;
            }
        }
        if (tempChosenPos > -1)
        {
            if (currentPieceMap[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y] == 2)
            {
                //set a wall
                cellSetWall(currentPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y]);
            }

            if (currentPieceMap[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y] == 1)
            {
                //add a tower
                cellSetTower(currentPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y]);
                Vector3 tempVector3 = new Vector3(playerX + tempSpotList[tempChosenPos].x * backgroundScale, playerY + tempSpotList[tempChosenPos].y * backgroundScale, -0.25f);
                GameObject tempTower;
                if(UnityEngine.Random.Range(0, 2) == 0)
                {
                    tempTower = Instantiate(towerCannon, tempVector3, Quaternion.identity);
                    currentPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y].towerType = 1;
                }
                else
                {
                    tempTower = Instantiate(towerRapid, tempVector3, Quaternion.identity);
                    currentPieceGrid[tempSpotList[tempChosenPos].x, tempSpotList[tempChosenPos].y].towerType = 2;
                }
                tempTower.transform.localScale = new Vector3(1, 1, 1);
                tempTower.transform.parent = this.gameObject.transform;

                TowerObject tempTowerObject = tempTower.GetComponent<TowerObject>();
                tempTowerObject.x = tempSpotList[tempChosenPos].x;
                tempTowerObject.y = tempSpotList[tempChosenPos].y;
                tempTowerObject.isPending = 2;

                towerList.Add(tempTower);
            }
        }
    }

    void upgradeTower(int listPos)
    {
    }

    /// <summary>
    /// Swaps the piece's cells and the board cells under them to red sprites; clearAllErrors at the
    /// start of the next frame restores them.
    /// </summary>
    void showErrorPendingPiece()
    {
        for(int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceGrid[x, y].isEmpty != true)
                {
                    cellSetError(currentPieceGrid[x, y]);
                    if (isInbounds(new Vector2Int(playerX + x, playerY + y))) { cellSetError(mainGrid[playerX + x, playerY + y]); }
                }
            }
        }
    }

    /// <summary>
    /// Restores normal sprites and clears errorCell across the whole 4x4 footprint at the piece
    /// position, including cells the piece does not cover.
    /// </summary>
    void clearAllErrors()
    {
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                Vector2Int tempVector2Int = new Vector2Int(playerX + x, playerY + y);
                if (isInbounds(tempVector2Int))
                {
                    cellClearErrors(mainGrid[playerX + x, playerY + y]);
                }
            }
        }
    }

    /// <summary>
    /// True only for cells on the board, 0..sizeX-1 by 0..sizeY-1.
    /// </summary>
    bool isInbounds(Vector2Int xyIn)
    {
        if (xyIn.x >= 0 && xyIn.x < sizeX && xyIn.y >= 0 && xyIn.y < sizeY)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empties the board cells under every filled piece cell, undoing writePendingPiece so movement
    /// and collision checks see only placed cells.
    /// </summary>
    void removePendingPiece()
    {
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                Vector2Int tempVector2Int = new Vector2Int(playerX + x, playerY + y);
                if (currentPieceGrid[x, y].isEmpty != true)
                {
                    if (isInbounds(tempVector2Int))
                    {
                        cellSetEmpty(mainGrid[tempVector2Int.x, tempVector2Int.y]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies each filled piece cell into the board only where the board cell is empty; in tick
    /// mode an overlap ends the run by clearing gameRunning.
    /// </summary>
    void writePendingPiece()
    {
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceGrid[x, y].isEmpty != true)
                {
                    Vector2Int tempVector2Int = new Vector2Int(playerX + x, playerY + y);
                    if (isInbounds(tempVector2Int))
                    {
                        if (mainGrid[playerX + x, playerY + y].isEmpty)
                        {
                            cellCopyTypeAtoB(currentPieceGrid[x, y], mainGrid[playerX + x, playerY + y]);
                        }
                        else
                        {
                            //GAME OVER
                            if (playmode.tickOn == 1) { gameRunning = 0; }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dropping a piece scores 1. Once the spawn can move, a pending advance happens now and stays
    /// pending; otherwise one is scheduled for moveSpawnDelay seconds later through updateEnemies.
    /// </summary>
    void placePiece()
    {
        score++;

        if (spawnCanMove == 1)
        {
            if(moveSpawn == 1)
            {
                moveSpawnForward();
            }
            if (moveSpawn == 0)
            {
                moveSpawn = 1;
                moveSpawnTimer = Time.time;
            }
        }

        //reset the timer of placed solid tiles
        for(int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if(currentPieceMap[x, y] == 1)
                {
                    // Indexes the padded timer array, so cells up to paddingOffset outside the
                    // board stay in range.
                    towerTimer[playerX + x + paddingOffset, playerY + y + paddingOffset] = 0.0f;
                }
            }
        }


        // The scan keeps the last non-empty row it finds, which is the highest; the dropped piece
        // is already in mainGrid, so it counts.
        for(int y = 0; y < sizeY; y++)
        {
            for(int x = 0; x < sizeX; x++)
            {
                if(!mainGrid[x,y].isEmpty)
                {
                    highestBrick = y;
                }
            }
        }

        //check for wave
        if(highestBrick >= waveList[waveNumber].row)
        {
            waveNumber++;
            waveTriggered = 1;
            audioSource.PlayOneShot(audioNewWave, volume);
            writeBackground();
        }

        //get pending towers
        for (int i = 0; i < towerList.Count;  i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if(tempTowerObject.isPending == 2)
            {
                tempTowerObject.isPending = 0;
                tempTowerObject.fireTimer = 0;
                tempTowerObject.x += playerX;
                tempTowerObject.y += playerY;
            }
        }

        audioSource.PlayOneShot(pieceDropClip, volume);

        piecesPlaced++;
        tickCounter++;
        piecesWaveCounter--;

        

        // newPiece runs before checkForClear, so towers earned by a clear are added to the freshly
        // spawned piece, whose cells are already in mainGrid and also count toward full rows.
        newPiece();

        checkForClear();

        // Latched moves are dropped so a tap does not carry over; keys still held are read again
        // next frame by updatePlayer.
        moveDown = 0;
        moveLeft = 0;
        moveRight = 0;

    }

    /// <summary>
    /// A row counts as complete when no cell is empty and it is not already in clearedRows;
    /// complete rows stay on the board. Bonus by rows this drop: 1 gives 10, 2 gives 25, 3 gives
    /// 50, 4 gives 100, and each row then adds one tower or wall to the current piece.
    /// </summary>
    void checkForClear()
    {
        for(int y = 0; y < sizeY; y++)
        {
            pendingClear[y] = 0;
        }

        //check all rows for completion
        for (int y = 0; y < sizeY; y++)
        {
            int tempRowCleared = 1;
            for(int i = 0; i < clearedRows.Count; i++)
            {
                if(clearedRows[i] == y) { tempRowCleared = 0; }
            }
            if (tempRowCleared == 1)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    if (mainGrid[x, y].isEmpty)
                    {
                        tempRowCleared = 0;
                        break;
                    }
                }
            }

            if (tempRowCleared == 1)
            {
                audioSource.PlayOneShot(lineClearClip, volume);

                rowsCleared++;
                clearedRows.Add(y);
                clearedTimer = 0;
                pendingClear[y] = 1;
            }
        }
        if (rowsCleared == 1) { score += 10; }
        if (rowsCleared == 2) { score += 25; }
        if (rowsCleared == 3) { score += 50; }
        if (rowsCleared == 4) {
            score += 100;
        }
        while(rowsCleared > 0)
        {
            rowsCleared--;
            addTowerToCurrentBlock();
        }
    }

    void removeCleared()
    {
    }

    /// <summary>
    /// Turns the piece a quarter turn clockwise (y up) inside its pieceSize square: map cell (x,y)
    /// moves to (y, pieceSize-1-x). Example with size 3: (2,0) goes to (0,0) and (0,0) goes to
    /// (0,2). Current-piece towers are tagged in the map first so their coordinates follow their
    /// cells.
    /// </summary>
    void rotatePiece()
    {
        int tempX = playerX;
        int tempY = playerY;
        cellObject[,] tempRotatedGrid = new cellObject[pieceGridSize, pieceGridSize];
        int[,] tempRotatedMap = new int[pieceGridSize, pieceGridSize];

        for (int i = 0; i < towerList.Count; i++)
        {
            TowerObject tempTowerObject = towerList[i].GetComponent<TowerObject>();
            if (tempTowerObject.isPending == 2)
            {
                if (currentPieceMap[tempTowerObject.x, tempTowerObject.y] == 1)
                {
                    currentPieceMap[tempTowerObject.x, tempTowerObject.y] = 1000 + i;
                }
                if(currentPieceMap[tempTowerObject.x, tempTowerObject.y] == 2)
                {
                    currentPieceMap[tempTowerObject.x, tempTowerObject.y] = 2000 + i;
                }
            }
        }

        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                tempRotatedMap[x, y] = 0;
                tempRotatedGrid[x, y] = new cellObject();
            }
        }

        for (int y = pieceSize - 1; y >= 0; y--)
        {
            for (int x = 0; x < pieceSize; x++)
            {
                tempRotatedMap[x, pieceSize - 1 - y] = currentPieceMap[y, x];
                cellCopyTypeAtoBNoObject(currentPieceGrid[y, x], tempRotatedGrid[x, pieceSize - 1 - y]);
            }
        }
        // Any filled rotated cell overlapping the board, or any cell of the square off the board,
        // counts as a hit and starts the sideways search.
        int tempHitSomething = 0;
        int tempShiftDirection = 0;
        for (int y = 0; y < pieceSize; y++)
        {
            for (int x = 0; x < pieceSize; x++)
            {
                Vector2Int tempVector2Int = new Vector2Int(tempX + y, tempY + x);
                if (isInbounds(tempVector2Int))
                {
                    if (tempRotatedGrid[y, x].isEmpty == false && mainGrid[tempVector2Int.x + tempShiftDirection, tempVector2Int.y].isEmpty == false)
                    {
                        tempHitSomething = 1;
                    }
                }
                else { tempHitSomething = 1; }
            }
        }
        
        // The nudge search tries right first, or left first while left is held; tempLeftRight
        // stays 1 otherwise.
        int tempLeftRight = 1;
        if(moveRight == 1 || tempLeftRight == 4) { tempLeftRight = 1; }
        if(moveLeft == 1 || tempLeftRight == 3) { tempLeftRight = -1; }
        

        // Tries shifts 1..pieceSize-1 in the first direction, then the other. Example: a size-3
        // piece against the right edge fails +1 and +2 off the board, then fits at -1, so playerX
        // drops by 1. If no shift fits, the rotation is abandoned.
        if (tempHitSomething == 1)
        {
            if(tempLeftRight == 1)
            {
                tempShiftDirection = 1;
                while(tempShiftDirection < pieceSize)
                {
                    tempHitSomething = 0;
                    for (int y = 0; y < pieceSize; y++)
                    {
                        for (int x = 0; x < pieceSize; x++)
                        {
                            Vector2Int tempVector2Int = new Vector2Int(tempX + y + tempShiftDirection, tempY + x);
                            if (tempRotatedGrid[y, x].isEmpty == false)
                            {
                                if (isInbounds(tempVector2Int))
                                {
                                    if (mainGrid[tempVector2Int.x, tempVector2Int.y].isEmpty == false)
                                    {
                                        tempHitSomething = 1;
                                    }
                                }
                                else { tempHitSomething = 1; }

                            }
                        }
                    }
                    if (tempHitSomething == 0) { break; }
                    tempShiftDirection += 1;
                }

                //allow nudge left
                if(tempHitSomething == 1)
                {

                    tempShiftDirection = -1;
                    while (tempShiftDirection > -1.0f*pieceSize)
                    {
                        tempHitSomething = 0;
                        for (int y = 0; y < pieceSize; y++)
                        {
                            for (int x = 0; x < pieceSize; x++)
                            {
                                Vector2Int tempVector2Int = new Vector2Int(tempX + y + tempShiftDirection, tempY + x);
                                if (tempRotatedGrid[y, x].isEmpty == false)
                                {
                                    if (isInbounds(tempVector2Int))
                                    {
                                        if (mainGrid[tempVector2Int.x, tempVector2Int.y].isEmpty == false)
                                        {
                                            tempHitSomething = 1;
                                        }
                                    }
                                    else { tempHitSomething = 1; }

                                }
                            }
                        }
                        if (tempHitSomething == 0) { break; }
                        tempShiftDirection -= 1;
                    }
                }
            }
            if (tempLeftRight == -1)
            {
                tempShiftDirection = -1;
                while (tempShiftDirection > -1.0f * pieceSize)
                {
                    tempHitSomething = 0;
                    for (int y = 0; y < pieceSize; y++)
                    {
                        for (int x = 0; x < pieceSize; x++)
                        {
                            Vector2Int tempVector2Int = new Vector2Int(tempX + y + tempShiftDirection, tempY + x);
                            if (tempRotatedGrid[y, x].isEmpty == false)
                            {
                                if (isInbounds(tempVector2Int))
                                {
                                    if (mainGrid[tempVector2Int.x, tempVector2Int.y].isEmpty == false)
                                    {
                                        tempHitSomething = 1;
                                    }
                                }
                                else { tempHitSomething = 1; }

                            }
                        }
                    }
                    if (tempHitSomething == 0) { break; }
                    tempShiftDirection -= 1;
                }

                //allow nudge right
                if (tempHitSomething == 1)
                {

                    tempShiftDirection = 1;
                    while (tempShiftDirection < pieceSize)
                    {
                        tempHitSomething = 0;
                        for (int y = 0; y < pieceSize; y++)
                        {
                            for (int x = 0; x < pieceSize; x++)
                            {
                                Vector2Int tempVector2Int = new Vector2Int(tempX + y + tempShiftDirection, tempY + x);
                                if (tempRotatedGrid[y, x].isEmpty == false)
                                {
                                    if (isInbounds(tempVector2Int))
                                    {
                                        if (mainGrid[tempVector2Int.x, tempVector2Int.y].isEmpty == false)
                                        {
                                            tempHitSomething = 1;
                                        }
                                    }
                                    else { tempHitSomething = 1; }

                                }
                            }
                        }
                        if (tempHitSomething == 0) { break; }
                        tempShiftDirection += 1;
                    }
                }
            }
        }
        
        // On success the rotated map replaces the current one, and each tag gives a tower its new
        // local cell before being turned back into 1 or 2; both names now refer to the same array.
        if (tempHitSomething == 0)
        {
            playerX += tempShiftDirection;
            currentPieceMap = tempRotatedMap;
            if (tempHitSomething == 0)
            {
                for (int y = 0; y < pieceGridSize; y++)
                {
                    for (int x = 0; x < pieceGridSize; x++)
                    {
                        cellCopyTypeAtoB(tempRotatedGrid[x,y], currentPieceGrid[x,y]);
                    }
                }

                for(int y = 0; y < pieceGridSize; y++)
                {
                    for (int x = 0; x < pieceGridSize; x++)
                    {
                        if(tempRotatedMap[x,y] >999 && tempRotatedMap[x, y] < 2000)
                        {
                            TowerObject tempTowerObject = towerList[tempRotatedMap[x, y] - 1000].GetComponent<TowerObject>();
                            tempTowerObject.x = x;
                            tempTowerObject.y = y;
                            tempRotatedMap[x, y] = 1;                            
                        }
                        if (tempRotatedMap[x, y] >= 2000)
                        {
                            TowerObject tempTowerObject = towerList[tempRotatedMap[x, y] - 2000].GetComponent<TowerObject>();
                            tempTowerObject.x = x;
                            tempTowerObject.y = y;
                            tempRotatedMap[x, y] = 2;
                        }
                    }
                }
            }
            findPieceBounds();
        }
        // Clears any tags left in the current map, which matters when the rotation failed and the
        // old map was kept.
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceMap[x, y] > 999 && currentPieceMap[x, y] < 2000)
                {
                    currentPieceMap[x, y] = 1;
                }
                if (currentPieceMap[x, y] >= 2000)
                {
                    currentPieceMap[x, y] = 2;
                }
            }
        }
    }

    /// <summary>
    /// Stores the bounding box of non-zero map cells; for an all-empty map the bounds stay at -1
    /// and 9999.
    /// </summary>
    void findPieceBounds()
    {
        int tempTileHighX = -1;
        int tempTileLowX = 9999;
        int tempTileHighY = -1;
        int tempTileLowY = 9999;
        for (int y = 0; y < pieceGridSize; y++)
        {
            for (int x = 0; x < pieceGridSize; x++)
            {
                if (currentPieceMap[x, y] != 0)
                {
                    if (x > tempTileHighX) { tempTileHighX = x; }
                    if (x < tempTileLowX) { tempTileLowX = x; }
                    if (y > tempTileHighY) { tempTileHighY = y; }
                    if (y < tempTileLowY) { tempTileLowY = y; }
                }
            }
        }
        pieceMapHighX = tempTileHighX;
        pieceMapLowX = tempTileLowX;
        pieceMapHighY = tempTileHighY;
        pieceMapLowY = tempTileLowY;
    }
    /// <summary>
    /// Returns 1 if the piece can step one cell: 0 down, 1 up, 2 left, 3 right. For each occupied
    /// column (or row) only the extreme piece cell in that direction is checked, against the board
    /// cell just beyond it. Since that cell is never part of the piece, this works whether or not
    /// the piece is written into mainGrid.
    /// </summary>
    int checkMoveFree(int direction)
    {
        if(direction == 0)
        {
            for(int i = pieceMapLowX; i < pieceMapHighX+1; i++)
            {
                int tempBottomX = playerX + i;
                int tempDetectedY = 0;
                for (int j = 0; j < pieceGridSize; j++)
                {
                    // Finds the lowest filled cell in column i. Example: lowest cell at j=1 with
                    // playerY 5 checks board row 5 below it.
                    tempDetectedY = j;
                    if (currentPieceMap[i, j] != 0) { break; }
                    tempDetectedY = -1;
                }
                if(tempDetectedY > -1)
                {
                    if (playerY + pieceMapLowY == 0) { 
                        return 0; 
                    }
                    if(playerY + tempDetectedY - 1 >= 0)
                    {
                        if (playerY + tempDetectedY - 1 < sizeY && mainGrid[tempBottomX, playerY + tempDetectedY - 1].isEmpty == false)
                        { return 0; }
                    }
                    else { return 0; }
                }
            }
            // The floor at row 0 blocks any further downward move.
            if (playerY + pieceMapLowY == 0) { return 0; }
            return 1;
        }
        if (direction == 1)
        {
            for (int i = pieceMapLowX; i < pieceMapHighX + 1; i++)
            {
                int tempTopX = playerX + i;
                int tempDetectedY = 0;
                for (int j = pieceGridSize - 1; j > -1; j--)
                {
                    tempDetectedY = j;
                    if (currentPieceMap[i, j] != 0) { break; }
                    tempDetectedY = -1;
                }

                if (tempDetectedY > -1)
                {
                    if (playerY + tempDetectedY + 1 < sizeY)
                    {
                        if (mainGrid[tempTopX, playerY + tempDetectedY + 1].isEmpty == false) { return 0; }
                    }
                    else { return 0; }
                }
            }

            // Upward moves stop when the piece's top reaches topLine-1.
            if (playerY + pieceMapHighY == topLine - 1) { return 0; }
            return 1;
        }
        if (direction == 2)
        {
            for (int i = pieceMapLowY; i < pieceMapHighY + 1; i++)
            {
                int tempRowY = playerY + i;
                int tempDetectedX = 0;
                for (int j = 0; j < pieceGridSize; j++)
                {
                    tempDetectedX = j;
                    if (currentPieceMap[j, i] != 0) { break; }
                    tempDetectedX = -1;
                }
                if (tempDetectedX > -1)
                {
                    if (playerX + tempDetectedX - 1 >= 0)
                    {
                        if (tempRowY < sizeY && mainGrid[playerX + tempDetectedX - 1, tempRowY].isEmpty == false)
                        { return 0; }
                    }
                    else { return 0; }
                }
            }
            // The left and right board edges block sideways moves.
            if (playerX + pieceMapLowX == 0) { return 0; }
            return 1;
        }
        if (direction == 3)
        {
            for (int i = pieceMapLowY; i < pieceMapHighY + 1; i++)
            {
                int tempRowY = playerY + i;
                int tempDetectedX = 0;
                for (int j = pieceGridSize - 1; j > -1; j--)
                {
                    tempDetectedX = j;
                    if (currentPieceMap[j, i] != 0) { break; }
                    tempDetectedX = -1;
                }
                if(tempDetectedX > -1)
                {
                    if (playerX + tempDetectedX+1 < sizeX)
                    {
                        if (tempRowY < sizeY && mainGrid[playerX + tempDetectedX + 1, tempRowY].isEmpty == false)
                        { return 0; }
                    }
                    else { return 0; }
                }
            }
            if (playerX + pieceMapHighX == sizeX - 1) { return 0; }
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Inverse of getPositionFromTile, rounding to the nearest cell. Example: offsetX -2, scale
    /// 0.2, x -1.55 gives 0.45/0.2 + 0.5 = 2.75, floored to 2, whose centre is -1.6.
    /// </summary>
    Vector2Int getTileFromPosition(Vector3 position)
    {
        return new Vector2Int(Mathf.FloorToInt((position.x - offsetX) / backgroundScale + 0.5f), Mathf.FloorToInt((position.y - offsetY) / backgroundScale + 0.5f));
    }
    Vector2 getPositionFromTile(int x, int y)
    {
        return new Vector2(offsetX + x * backgroundScale, offsetY + y * backgroundScale);
    }
    Vector2 getPositionFromNextTile(int x, int y)
    {
        return new Vector2(nextTileOffsetX + x * backgroundScale, nextTileOffsetY + y * backgroundScale);
    }

    /// <summary>
    /// Finds the nearest enemy to the tower cell and fires only if it lies within
    /// range*backgroundScale world units (range 5 gives 1.0). The bullet is pushed toward the enemy
    /// with a force of bulletSpeed; the return is 1 whenever any enemy exists, even if out of
    /// range.
    /// </summary>
    int fireBullet(TowerObject towerScript, int x, int y)
    {
        Vector3 tempVector3 = new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, -0.14f);
        Transform closestEnemy = null;
        float tempShortestDistance = Mathf.Infinity;
        Vector3 tempTowerPosition = getPositionFromTile(x, y);

        //find closest enemy
        for (int i = 0; i < enemyList.Count; i++)
        {
            Transform tempEnemy = enemyList[i].transform;
            Vector3 tempToEnemy = tempEnemy.position - tempTowerPosition;
            float tempSqrDistance = tempToEnemy.sqrMagnitude;

            if (tempSqrDistance < tempShortestDistance)
            {
                tempShortestDistance = tempSqrDistance;
                closestEnemy = tempEnemy;
            }

        }

        //fire
        if (closestEnemy != null)
        {
            if (Mathf.Sqrt(tempShortestDistance) < towerScript.range * backgroundScale)
            {
                GameObject tempObject = Instantiate(bullet, tempVector3, Quaternion.identity);
                tempObject.transform.localScale = new Vector3(1, 1, 1);
                tempObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                Vector2 tempVector2 = new Vector2(closestEnemy.position.x - tempVector3.x, closestEnemy.position.y - tempVector3.y);
                tempVector2.Normalize();
                tempVector2 *= bulletSpeed;
                tempObject.GetComponent<Rigidbody2D>().AddForce(tempVector2);
                tempObject.tag = "bullet";
                bulletList.Add(tempObject);

                audioSource.PlayOneShot(shoot1, volume * 0.2f);
            }
            return 1;
        }        
        return 0;
    }

    /// <summary>
    /// Spends the stored cleared-row count, hides the line-clear popup and unpauses.
    /// </summary>
    public void buttonClearLine()
    {
        Debug.Log("Button Clear, Rows: " + rowsCleared.ToString());
        while (rowsCleared > 0)
        {
            removeCleared();
            rowsCleared--;
        }
        lineClearPopup.SetActive(false);
        pause = 0;
    }

    /// <summary>
    /// Resets the board, piece grids, path arrays, waves, lists and flags to start a game.
    /// generateNextPiece runs before newPiece so a preview exists to become the first current
    /// piece, and newPiece then generates the next preview. The first piece gets one tower or wall.
    /// </summary>
    public void newGame()
    {
        //reset basic stuff
        cameraTransform.position = new Vector3(cameraTransform.position.x, 0, cameraTransform.position.z);
        for (int i = 0; i < sizeY + paddingOffset * 2; i++)
        {
            for (int j = 0; j < sizeX + paddingOffset * 2; j++)
            {
                pathDirection[j, i] = 0;
                pathLength[j, i] = 0;
            }
        }
        for (int i = 0; i < sizeY; i++)
        {
            for (int j = 0; j < sizeX; j++)
            {
                cellSetEmpty(mainGrid[j, i]);
                if (activePartsGridArray[j, i])
                {
                    Destroy(activePartsGridArray[j, i]);
                }
                if (nextPieceGridArray[j, i])
                {
                    Destroy(nextPieceGridArray[j, i]);
                }
                if (pathingGridArray[j, i])
                {
                    Destroy(pathingGridArray[j, i]);
                }
            }
        }
        for (int i = 0; i < pieceGridSize; i++)
        {
            for (int j = 0; j < pieceGridSize; j++)
            {
                cellSetEmpty(currentPieceGrid[j, i]);
                cellSetEmpty(nextPieceGrid[j, i]);
            }
        }
        for (int i = 0; i < pieceGridSize; i++)
        {
            for (int j = 0; j < pieceGridSize; j++)
            {
                currentPieceMap[j, i] = 0;
                nextPieceMap[j, i] = 0;
            }
        }
        for (int i = 0; i < sizeY + paddingOffset * 2; i++)
        {
            pendingClear[i] = 0;
        }

        piecesWaveCounter = piecesUntilWave;
        waveTimer = Time.time + firstWaveTime;
        for (int i = 0; i < sizeY + paddingOffset * 2; i++)
        {
            for (int j = 0; j < sizeX + paddingOffset * 2; j++)
            {
                towerTimer[j, i] = -1;
            }
        }

        highScoreDisplay.text = highScore.ToString();
        // The spawn marker starts at column 5 on row 0, and the spawn script is reset.
        enemySpawn.transform.position = getPositionFromTile(5, 0);        
        enemySpawn.GetComponent<spawnScript>().newGame();

        spawnCanMove = 0;
        firstPieceOfLevel = 1;
        playmode.allOneColor = 0;
        //game start type things
        piecesPlaced = 0;
        gameRunning = 1;
        gameLost = 0;
        playerHealth = startingHealth;
        score = 0;
        rowsCleared = 0;
        clearedRows.Clear();
        moveUp = 0;
        moveDown = 0;
        moveLeft = 0;
        moveRight = 0;
        moveDirection = 0;
        highestBrick = 0;
        waveNumber = 0;
        waveTriggered = 0;
        waveActive = 0;
        moveSpawn = 0;
        // Waves are created with arguments 1..106 in order, so their index in waveList matches
        // waveNumber.
        waveList.Clear();
        waveList.Add(new wave(1));
        waveList.Add(new wave(2));
        waveList.Add(new wave(3));
        waveList.Add(new wave(4));
        waveList.Add(new wave(5));
        waveList.Add(new wave(6));
        for(int i = 0; i < 100; i++)
        {
            waveList.Add(new wave(7 + i));
        }
        lineClearPopup.SetActive(false);
        gameOverPopup.SetActive(false);
 
        // Enemies, bullets and towers are destroyed along with their list entries; enemy and
        // movement entries are removed together to keep them parallel.
        while (enemyList.Count > 0)
        {
            Destroy(enemyList[0]);
            enemyList.RemoveAt(0);
            enemyMovementList.RemoveAt(0);
        }
        while (bulletList.Count > 0)
        {
            Destroy(bulletList[0]);
            bulletList.RemoveAt(0);
        }
        while (towerList.Count > 0)
        {
            Destroy(towerList[0]);
            towerList.RemoveAt(0);
        }
        generateNextPiece();
        newPiece();

        addTowerToCurrentBlock();
        // Background is redrawn after waveList is rebuilt so trigger rows come from the new waves.
        writeBackground();
        updateNextPieceMapLocation();
    }

    /// <summary>
    /// Turns each stored cleared row into one tower or wall on the current piece, then hides the
    /// popup and unpauses.
    /// </summary>
    public void buttonExtraLine()
    {
        Debug.Log("Button Extra, Rows: " + rowsCleared.ToString());
        while (rowsCleared > 0)
        {
            rowsCleared -= 1;
            addTowerToCurrentBlock();
        }
        lineClearPopup.SetActive(false);
        pause = 0;
    }

    /// <summary>
    /// Redraws every board background tile, using the trigger sprite on rows that belong to a wave
    /// not yet reached.
    /// </summary>
    void writeBackground()
    {
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                if (backgroundGridArray[x, y])
                {
                    Destroy(backgroundGridArray[x, y]);
                }
                GameObject tempObject;
                if (isWaveRow(y) > 0)
                {
                    tempObject = Instantiate(backgroundGridTrigger, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerBackground), Quaternion.identity);
                }
                else
                {
                    tempObject = Instantiate(backgroundGrid, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, zLayerBackground), Quaternion.identity);
                }
                tempObject.transform.localScale = new Vector3(1, 1, 1);
                backgroundGridArray[x, y] = tempObject;
            }
        }
    }

    /// <summary>
    /// Returns 1 when any wave at index waveNumber or later has row y, so rows of triggered waves
    /// are no longer marked.
    /// </summary>
    int isWaveRow(int y)
    {
        for(int i = 0; i < waveList.Count; i++)
        {
            if(waveList[i].row == y && i > waveNumber-1) { return 1; }
        }
        return 0;
    }

    /// <summary>
    /// Instantiates a prefab at a board tile and assigns it through ref, so the caller's field gets
    /// the new object.
    /// </summary>
    void createGameObject(ref GameObject targetGameObject, GameObject prefabGameObject, int x, int y, float z)
    {
        targetGameObject = Instantiate(prefabGameObject, new Vector3(offsetX + x * backgroundScale, offsetY + y * backgroundScale, z), Quaternion.identity);
        targetGameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Steps the spawn marker one tile along its pathDirection (up only below the top row); a wall
    /// at the new tile becomes plain hollow, and the path and camera are redrawn next frame.
    /// </summary>
    void moveSpawnForward()
    {
        Vector2Int tempVector2Int = getTileFromPosition(enemySpawn.transform.position);
        if (tempVector2Int.y < sizeY)
        {
            if (pathDirection[tempVector2Int.x + paddingOffset, tempVector2Int.y + paddingOffset] == 1 && tempVector2Int.y < sizeY - 1)
            {
                enemySpawn.transform.position = getPositionFromTile(tempVector2Int.x, tempVector2Int.y + 1);
            }
            if (pathDirection[tempVector2Int.x + paddingOffset, tempVector2Int.y + paddingOffset] == 2)
            {
                enemySpawn.transform.position = getPositionFromTile(tempVector2Int.x, tempVector2Int.y - 1);
            }
            if (pathDirection[tempVector2Int.x + paddingOffset, tempVector2Int.y + paddingOffset] == 3)
            {
                enemySpawn.transform.position = getPositionFromTile(tempVector2Int.x - 1, tempVector2Int.y);
            }
            if (pathDirection[tempVector2Int.x + paddingOffset, tempVector2Int.y + paddingOffset] == 4)
            {
                enemySpawn.transform.position = getPositionFromTile(tempVector2Int.x + 1, tempVector2Int.y);
            }

            tempVector2Int = getTileFromPosition(enemySpawn.transform.position);
            if (mainGrid[tempVector2Int.x, tempVector2Int.y].isWall == 1)
            {
                cellSetHollow(mainGrid[tempVector2Int.x, tempVector2Int.y]);
            }
        }
        audioSource.time = 0.5f;
        audioSource.PlayOneShot(spawnMove, volume);
        needToUpdateBoardPositions = 1;
    }

    /// <summary>
    /// Copies only the flags and health, creating no sprite; rotatePiece uses it for its scratch
    /// grid.
    /// </summary>
    void cellCopyTypeAtoBNoObject(cellObject cellA, cellObject cellB)
    {
        cellB.errorCell = cellA.errorCell;
        cellB.isTower = cellA.isTower;
        cellB.isWall = cellA.isWall;
        cellB.isEmpty = cellA.isEmpty;
        cellB.isSolid = cellA.isSolid;
        cellB.isHollow = cellA.isHollow;
        cellB.isPending = cellA.isPending;
        cellB.errorCell = cellA.errorCell;
        cellB.towerType = cellA.towerType;
        cellB.health = cellA.health;
    }

    /// <summary>
    /// Rebuilds cellB's type through the cellSet* helpers, in the order empty, tower, wall, solid,
    /// hollow. A tower is also solid and a wall also hollow, so testing tower and wall first keeps
    /// those flags. A copied wall starts again at health 10.
    /// </summary>
    void cellCopyTypeAtoB(cellObject cellA, cellObject cellB)
    {
        cellB.errorCell = cellA.errorCell;
        if(cellA.isEmpty)
        {
            cellSetEmpty(cellB);
            return;
        }
        if(cellA.isTower == 1)
        {
            cellSetTower(cellB);
            cellB.towerType = cellA.towerType;
            return;
        }
        if(cellA.isWall == 1)
        {
            cellSetWall(cellB);
            return;
        }
        if(cellA.isSolid == 1)
        {
            cellSetSolid(cellB);
            return;
        }
        if(cellA.isHollow == 1)
        {
            cellSetHollow(cellB);
            return;
        }
    }

    /// <summary>
    /// Rebuilds the normal sprite for the cell's type; a wall's alpha is restored from its health.
    /// </summary>
    void cellClearErrors(cellObject cell)
    {
        cell.errorCell = 0;
        if(!cell.isEmpty)
        {
            if(cell.isTower == 1)
            {
                cell.newGameObject(TowerCell);
                return;
            }
            if(cell.isWall == 1)
            {
                cell.newGameObject(wall);
                float tempAlpha = cell.health * 0.060f + 0.400f;
                cell.gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, tempAlpha);
                return;
            }
            if(cell.isSolid == 1)
            {
                cell.newGameObject(TowerCell);
                return;
            }
            if (cell.isHollow == 1)
            {
                cell.newGameObject(PathCell);
                return;
            }
        }
    }

    /// <summary>
    /// Resets the type and moves the cell to the background depth; no new sprite is created for
    /// empty cells.
    /// </summary>
    void cellSetEmpty(cellObject cell)
    {
        cell.resetType();
        cell.worldZ = zLayerBackground;
        cell.updatePosition();
        cell.isEmpty = true;
    }

    /// <summary>
    /// A tower cell is also solid, so pathing and collision treat it like any solid cell.
    /// </summary>
    void cellSetTower(cellObject cell)
    {
        cell.resetType();
        cell.newGameObject(TowerCell);
        cell.worldZ = zLayerTower;
        cell.updatePosition();
        cell.isTower = 1;
        cell.isSolid = 1;
        cell.isEmpty = false;
    }

    /// <summary>
    /// Walls are hollow, so enemies can path through them, and they start at health 10, which gives
    /// alpha 1.0.
    /// </summary>
    void cellSetWall(cellObject cell)
    {
        cell.resetType();
        cell.newGameObject(wall);
        cell.worldZ = zLayerTower;
        cell.updatePosition();
        cell.isHollow = 1;
        cell.isWall = 1;
        cell.health = 10;
        cell.isEmpty = false;
    }

    void cellSetSolid(cellObject cell)
    {
        cell.resetType();
        cell.newGameObject(TowerCell);
        cell.worldZ = zLayerTower;
        cell.updatePosition();
        cell.isSolid = 1;
        cell.isEmpty = false;
    }

    void cellSetHollow(cellObject cell)
    {
        cell.resetType();
        cell.newGameObject(PathCell);
        cell.worldZ = zLayerTower;
        cell.updatePosition();
        cell.isHollow = 1;
        cell.isEmpty = false;
    }

    /// <summary>
    /// Shows the red variant by cell kind: solid cells get BadCell and hollow ones, walls included,
    /// get BadPath; empty cells are left as they are.
    /// </summary>
    void cellSetError(cellObject cell)
    {
        if(cell.isSolid == 1)
        {
            cell.newGameObject(BadCell);
        }
        if(cell.isHollow == 1)
        {
            cell.newGameObject(BadPath);
        }
    }


}
