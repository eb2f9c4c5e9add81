/*
 * Drives the game through Play, a frame at a time with keys held, and judges each job by the board
 * cells, the display texts, the printed sound lines and the objects' state afterwards. Every test
 * builds a fresh Play from a seed, and the seed decides the pieces named in the test comments.
 * PlayerPrefs is one static dictionary for the whole run, so a high score set in one test is read
 * by every later Play in the same process.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, keys fed as the example feeds them.
public class JobTests
{
    [Fact]
    public void StartBuildsBoardPiecesSpawnAndScores()
    {
        Play play = new Play(1);
        LogicScript logic = play.logic;

        Assert.Equal("0", logic.scoreDisplay.text);
        Assert.Equal("20", logic.healthDisplay.text);
        Assert.Equal(PlayerPrefs.GetInt("highScore").ToString(), logic.highScoreDisplay.text);
        Assert.Equal(1, play.Heard("sound: music1"));
        // Cells counts the non-empty board cells, so 4 means the falling piece is the only thing
        // on the board.
        Assert.Equal(4, play.Cells().Count);
        Assert.Contains(logic.nextPieceMap.Cast<int>(), cell => cell > 0);
        Assert.Single(logic.towerList);
        // Column 0 changes from the plain grid sprite at row 4 to the trigger sprite at row 5; the
        // wave test later checks that this trigger tile turns plain.
        Assert.Equal("backgroundGridTrigger(Clone)", logic.backgroundGridArray[0, 5].name);
        Assert.Equal("backgroundGrid(Clone)", logic.backgroundGridArray[0, 4].name);
        Vector3 spawn = logic.enemySpawn.transform.position;
        Vector3 tile = logic.backgroundGridArray[5, 0].transform.position;
        // Only x and y are compared, because z decides which sprite is drawn on top and may differ
        // between the spawn and its tile.
        Assert.Equal((tile.x, tile.y), (spawn.x, spawn.y));
    }

    [Fact]
    public void SteeringMovesThePieceRedrawsThePathAndMovesTheCamera()
    {
        Play play = new Play(1); // a square piece, solid on its left
        var piece = play.Cells();

        // Tap gives one frame with the key and then five without, so the arrow counts as newly
        // pressed exactly once and the piece moves one column.
        play.Tap("leftArrow");
        Assert.Equal(Play.Moved(piece, -1, 0), play.Cells());
        play.Tap("upArrow");
        Assert.Equal(Play.Moved(piece, -1, 1), play.Cells());
        // After these four taps, the path overlay at column 5, row 6 shows a left arrow.
        for (int i = 0; i < 4; i++) { play.Tap("leftArrow"); }
        Assert.Equal("leftArrow(Clone)", play.logic.pathingGridArray[5, 6].name);

        // A held key repeats. Two hundred frames of up lift the camera above y 2, and two hundred
        // of down bring the piece back to row 0 and the camera below 1.
        play.Frames(200, "upArrow");
        Assert.True(play.logic.cameraTransform.position.y > 2);
        play.Frames(200, "downArrow");
        Assert.Equal(0, play.Cells().Min(c => c.y));
        Assert.True(play.logic.cameraTransform.position.y < 1);

        // Nine cells are checked: the first Z's 4, the single filled cell and the new piece's 4.
        // Steering a piece that is partly above row 39 and pushing it down must not lose any of
        // them.
        play = new Play(5); // a Z, its left cell a row up
        play.Fill(0, 38);
        play.Drop(); // the next piece comes in above the top row
        play.Tap("leftArrow");
        play.Tap("rightArrow");
        play.Frames(60, "downArrow");
        Assert.Equal(9, play.Cells().Count);
    }

    [Fact]
    public void RotatingTurnsThePieceAQuarter()
    {
        Play play = new Play(0);
        var before = play.Cells();

        play.Tap("x");
        var after = play.Cells();
        var turned = before.Select(c => (c.y, -c.x)).ToList();
        // Each cell (x, y) is turned to (y, -x). The turned set is then shifted so its lowest x
        // and y match those of the real result, since only the shape and its quarter turn are
        // checked.
        Assert.Equal(Play.Moved(turned, after.Min(c => c.x) - turned.Min(c => c.Item1), after.Min(c => c.y) - turned.Min(c => c.Item2)), after);
    }

    [Fact]
    public void PlacingARestingPieceScoresAndBringsTheNextPiece()
    {
        Play play = new Play(1);
        // The next-piece map is cloned so the comparison is with the map as it was before placing.
        int[,] next = (int[,])play.logic.nextPieceMap.Clone();

        // Thirty frames of down are enough to rest the square on row 0.
        play.Frames(30, "downArrow");
        var placed = play.Cells();
        play.Tap("space");

        Assert.Equal("1", play.logic.scoreDisplay.text);
        Assert.Equal(1, play.Heard("sound: pieceDrop"));
        Assert.Equal(next, play.logic.currentPieceMap);
        // Cells must contain every placed cell, plus the new piece: 4 + 4 = 8.
        Assert.Superset(placed, play.Cells());
        Assert.Equal(8, play.Cells().Count);
    }

    [Fact]
    public void AFilledRowScoresAndAddsATowerOrWallToThePiece()
    {
        Play play = new Play(1);
        for (int x = 0; x < 20; x++)
        {
            // Row 0 is filled except columns 10 and 11, which the square fills. Column 5 is hollow
            // rather than solid, since a solid cell on the spawn's tile is refused.
            if (x != 10 && x != 11) { play.Fill(x, 0, x == 5); }
        }

        play.Drop();

        // 11 = 1 for placing the piece + 10 for one full row.
        Assert.Equal("11", play.logic.scoreDisplay.text);
        Assert.Equal(1, play.Heard("sound: lineClear"));
        int pendingTowers = play.logic.towerList.Count(t => t.GetComponent<TowerObject>().isPending == 2);
        int walls = play.logic.currentPieceGrid.Cast<cellObject>().Count(c => c.isWall == 1);
        // A cleared row yields exactly one reward: a pending tower (isPending 2) or a wall cell in
        // the next piece.
        Assert.Equal(1, pendingTowers + walls);
    }

    [Fact]
    public void BuildingToTheBarrierSendsAWaveThatCostsHealth()
    {
        Play play = new Play(1);
        // Pieces are dropped until the first wave starts, with a limit of score 10; no enemy may
        // appear before then.
        while (play.Heard("sound: newWave") == 0 && play.logic.score < 10)
        {
            Assert.Empty(play.logic.enemyList);
            play.Drop();
        }
        Assert.Equal("backgroundGrid(Clone)", play.logic.backgroundGridArray[0, 5].name);

        play.Frames(70);
        // Seventy frames after the wave starts, two or three enemies are out.
        Assert.InRange(play.logic.enemyList.Count, 2, 3);
        play.Until(() => play.logic.playerHealth < 20);
        Assert.Equal(19, play.logic.playerHealth);
        Assert.Equal(1, play.Heard("sound: healthHit"));

        play = new Play(1);
        // Setting wave one's row to 0 makes the first drop start it. Wave two's row is beyond the
        // 40 rows, and Frames also fails the test if any script throws.
        play.logic.waveList[0].row = 0;
        play.logic.waveList[1].row = 41; // above the board, as from wave ten
        play.Drop();
        play.Until(() => play.logic.playerHealth < 20);
        Assert.Equal(19, play.logic.playerHealth);
    }

    [Fact]
    public void TowersShootTheNearestEnemyDead()
    {
        Play play = new Play(1); // a square piece, its tower at the bottom left
        // Wave one starts on the first drop, and four left taps bring the tower to the left side
        // of the board.
        play.logic.waveList[0].row = 0;
        for (int i = 0; i < 4; i++) { play.Tap("leftArrow"); }
        play.Drop();
        GameObject tower = play.logic.towerList[0];

        play.Until(() => play.Heard("sound: kill1") > 0);

        Assert.Equal(1, play.Heard("sound: kill1"));
        Assert.True(play.Heard("sound: shoot1") >= 1);
        // The tower has turned away from its starting rotation to aim, and no enemy got through.
        Assert.NotEqual(Quaternion.identity, tower.transform.rotation);
        Assert.Equal(20, play.logic.playerHealth);

        play.Until(() => play.logic.bulletList.Count > 0);
        GameObject bullet = play.logic.bulletList[0];
        // This bullet is sent sideways at 10 units a second so that it misses everything.
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0); // a miss, off to the side
        play.Frames(150);
        // A destroyed Object converts to false, so this checks that the bullet is gone and has
        // also been removed from bulletList.
        Assert.False(bullet);
        Assert.DoesNotContain(bullet, play.logic.bulletList);
    }

    [Fact]
    public void FromWaveFourTheSpawnStepsAlongThePath()
    {
        Play play = new Play(1);
        for (int i = 0; i < 4; i++)
        {
            play.logic.waveList[i].row = 0;
            // Four waves with no enemies let four drops count as four waves without any fighting.
            play.logic.waveList[i].enemyList.Clear();
        }
        play.Fill(5, 1, hollow: true);
        // A hollow cell marked as a wall one row above the spawn.
        play.logic.mainGrid[5, 1].isWall = 1;
        for (int i = 0; i < 4; i++) { play.Drop(); }
        play.Frames(1);
        // From wave four the spawn is activated: one sound and a new sprite.
        Assert.Equal(1, play.Heard("sound: spawnActivate"));
        Assert.Equal("spawnActivated", play.logic.enemySpawn.GetComponent<SpriteRenderer>().sprite.name);

        play.Drop();
        play.Frames(50);

        Assert.Equal(1, play.Heard("sound: spawnMove"));
        Vector3 tile = play.logic.backgroundGridArray[5, 1].transform.position;
        Assert.Equal((tile.x, tile.y), (play.logic.enemySpawn.transform.position.x, play.logic.enemySpawn.transform.position.y));
        // The spawn has stepped onto (5, 1), and that cell has changed from wall to hollow path.
        Assert.Equal((0, 1), (play.logic.mainGrid[5, 1].isWall, play.logic.mainGrid[5, 1].isHollow));

        tile = play.logic.backgroundGridArray[5, 39].transform.position;
        // The spawn is moved by hand to the top row's tile at column 5. After the next wave it
        // plays its move sound but stays on that tile.
        play.logic.enemySpawn.transform.position = new Vector3(tile.x, tile.y, play.logic.enemySpawn.transform.position.z);
        play.Drop();
        play.Frames(50);
        Assert.Equal(2, play.Heard("sound: spawnMove"));
        Assert.Equal((tile.x, tile.y), (play.logic.enemySpawn.transform.position.x, play.logic.enemySpawn.transform.position.y));
    }

    [Fact]
    public void LosingAllHealthEndsTheGameAndOkStartsANewOne()
    {
        Play play = new Play(1, startingHealth: 1);
        // Ctrl goes down one frame earlier, so that Delete is the key newly pressed while Ctrl is
        // held. This resets the high score to 0.
        play.Frames(1, "leftCtrl");
        play.Frames(1, "leftCtrl", "delete");
        play.logic.waveList[0].row = 0;
        play.Drop();

        play.Until(() => play.logic.gameOverPopup.activeSelf);

        Assert.Equal(1, play.Heard("sound: lose"));
        Assert.Equal("1", play.logic.gameOverScoreDisplay.text);
        // The score of 1 beats the high score of 0 that was just reset, so it is stored.
        Assert.Equal(1, PlayerPrefs.GetInt("highScore"));
        play.Frames(1, "space");
        play.Frames(1);
        Assert.False(play.logic.gameOverPopup.activeSelf);
        Assert.Equal(0, play.logic.score);
        Assert.Empty(play.logic.enemyList);
        // A new game reads back the stored 1 from the same PlayerPrefs.
        Assert.Equal("1", new Play(1).logic.highScoreDisplay.text);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Play play = new Play(1);
        var piece = play.Cells();

        play.Tap("escape");
        // While paused, thirty frames of down leave the piece where it was.
        play.Frames(30, "downArrow");
        Assert.Equal(piece, play.Cells());

        play.Tap("escape");
        play.Frames(30, "downArrow");
        Assert.Equal(0, play.Cells().Min(c => c.y));
    }

    [Fact]
    public void QEndsTheFrames()
    {
        Play play = new Play(1);

        // Frames returns the last frame's result; q makes it false, which stops the host's loop.
        Assert.True(play.Frames(1));
        Assert.False(play.Frames(1, "q"));
    }

    [Fact]
    public void TabShowsEveryTowersRangeWhileHeld()
    {
        Play play = new Play(1);
        play.Drop();
        play.Frames(1, "leftCtrl");
        play.Frames(1, "leftCtrl", "t");
        play.Frames(2);
        LineRenderer placed = play.logic.towerList[0].GetComponent<LineRenderer>();
        LineRenderer pending = play.logic.towerList[1].GetComponent<LineRenderer>();
        // The tower placed by the drop hides its range, and the tower added by Ctrl+T keeps its
        // range shown.
        Assert.Equal((false, true), (placed.enabled, pending.enabled));

        play.Frames(2, "tab");
        Assert.Equal((true, true), (placed.enabled, pending.enabled));
        // Holding Tab shows every range, and the placed tower's circle is drawn stronger (alpha
        // 0.8). Letting go hides it again at alpha 0.5.
        Assert.Equal(0.8f, placed.startColor.a);

        play.Frames(2);
        Assert.Equal((false, true), (placed.enabled, pending.enabled));
        Assert.Equal(0.5f, placed.startColor.a);
    }

    [Fact]
    public void CheatsAddTowersAndResetTheHighScore()
    {
        Play play = new Play(1);
        play.Frames(1, "leftCtrl");
        play.Frames(1, "leftCtrl", "t");
        play.Frames(1);
        // Ctrl then T adds a second pending tower to the one the piece already carries.
        Assert.Equal(2, play.logic.towerList.Count(t => t.GetComponent<TowerObject>().isPending == 2));

        play.Frames(1, "t");
        play.Frames(1, "t", "leftCtrl");
        play.Frames(1);
        // T first and Ctrl after is a different combination: it leaves exactly one tower with
        // isPending 1.
        Assert.Equal(1, play.logic.towerList.Count(t => t.GetComponent<TowerObject>().isPending == 1));

        PlayerPrefs.SetInt("highScore", 7);
        play.Frames(1, "leftCtrl");
        play.Frames(1, "leftCtrl", "delete");
        Assert.Equal(0, PlayerPrefs.GetInt("highScore"));
        Assert.Equal("0", play.logic.highScoreDisplay.text);
    }

    [Fact]
    public void LineClearPopupButtonsHideItAndResume()
    {
        Play play = new Play(1);
        int towers = play.logic.towerList.Count;
        var piece = play.Cells();
        play.Tap("escape");
        // The game is paused and the popup shown by hand, so each button is tested on whether it
        // both hides the popup and resumes play.
        play.logic.lineClearPopup.SetActive(true);

        play.game.clearLineButton.onClick.Invoke();
        Assert.False(play.logic.lineClearPopup.activeSelf);
        Assert.Equal(1, play.Heard("You have clicked the button!"));
        play.Frames(3, "downArrow");
        Assert.NotEqual(piece, play.Cells());

        play.Tap("escape");
        play.logic.lineClearPopup.SetActive(true);
        piece = play.Cells();
        play.game.extraLineButton.onClick.Invoke();
        Assert.False(play.logic.lineClearPopup.activeSelf);
        Assert.Equal(1, play.Heard("Button Extra, Rows: 0"));
        play.Frames(3, "downArrow");
        Assert.NotEqual(piece, play.Cells());
        // The extra-line button reports 0 rows here and leaves the tower count as it was.
        Assert.Equal(towers, play.logic.towerList.Count);
    }
}
