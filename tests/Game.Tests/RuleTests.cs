/*
 * Sets up edge cases directly, with Play.Fill and wave rows set by hand, then checks placement,
 * movement limits, turning near the edges, row scoring, the wave spacing check, wall wear and high
 * score saving. Every case starts from a new Play, so only the static PlayerPrefs carries over
 * between them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, where a fault would hide.
public class RuleTests
{
    [Fact]
    public void APieceIsPlacedOnlyWhereItRestsAndLeavesTheSpawnAPath()
    {
        Play play = new Play(1); // a square piece, solid on its left
        // Space before the piece rests places nothing and scores nothing.
        play.Tap("space");
        Assert.Equal(0, play.logic.score);

        for (int i = 0; i < 5; i++) { play.Tap("leftArrow"); }
        play.Frames(30, "downArrow");
        Assert.Contains((5, 0), play.Cells());
        play.Tap("space");

        Assert.Equal(0, play.logic.score);
        // Five left taps bring the piece's solid column over the spawn's tile at (5, 0). Placing
        // there is refused, and the cell is marked BadCell.
        Assert.Equal("BadCell(Clone)", play.logic.mainGrid[5, 0].gameObject.name);

        play = new Play(1);
        play.Fill(0, 37);
        play.Drop(); // the next piece comes in partly above the top row
        // With the spawn's tile filled, one frame later two of the new piece's cells in row 39 are
        // marked Bad.
        play.Fill(5, 0);
        play.Frames(1);
        Assert.Equal(2, play.Cells().Count(c => c.y == 39 && play.logic.mainGrid[c.x, c.y].gameObject.name.StartsWith("Bad")));
    }

    [Fact]
    public void MovesStopAtTheEdgesAndAtPlacedCells()
    {
        Play play = new Play(1);
        play.Frames(60, "leftArrow");
        Assert.Equal(0, play.Cells().Min(c => c.x));
        play.Frames(30, "downArrow");
        Assert.Equal(0, play.Cells().Min(c => c.y));
        play.Frames(250, "upArrow");
        // The board is 20 columns by 40 rows, so the piece stops at x 0, y 0 and y 39.
        Assert.Equal(39, play.Cells().Max(c => c.y));

        for (int y = 0; y < 40; y++) { play.Fill(6, y); }
        play.Frames(60, "rightArrow");
        Assert.Equal(5, play.Cells().Where(c => c.x != 6).Max(c => c.x));
    }

    [Fact]
    public void ATurnThatWouldLeaveTheBoardIsNudgedBackOn()
    {
        Play play = new Play(18); // an upright bar
        play.Frames(60, "rightArrow");
        play.Tap("x");
        // Turned at the right edge, the bar would stick out, so it is pushed back to span columns
        // 16 to 19.
        Assert.Equal((16, 19), (play.Cells().Min(c => c.x), play.Cells().Max(c => c.x)));

        play.Tap("x");
        play.Frames(100, "leftArrow");
        // A left move and a turn in the same frame at the left edge leave the bar spanning columns
        // 0 to 3.
        play.Tap("leftArrow", "x");
        Assert.Equal((0, 3), (play.Cells().Min(c => c.x), play.Cells().Max(c => c.x)));
    }

    [Fact]
    public void RowsFilledAtOnceScoreByTheTableAndEachRowCountsOnce()
    {
        int[] table = { 10, 25, 50, 100 };
        Play play = null;
        for (int rows = 1; rows <= 4; rows++)
        {
            play = new Play(1);
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < 20; x++) { play.Fill(x, y, x == 5); }
            }
            play.Drop();
            // For example, 3 rows score 1 for placing + 50 = 51.
            Assert.Equal(1 + table[rows - 1], play.logic.score);
        }

        play.Drop();
        // One more drop adds only the 1 for placing, so the four cleared rows are not scored
        // again.
        Assert.Equal(2 + 100, play.logic.score);
    }

    [Fact]
    public void NoPlacingWhileAliveEnemiesAreWavesApart()
    {
        Play play = new Play(1);
        while (play.Heard("sound: newWave") < 3) { play.Drop(); }
        int score = play.logic.score;
        play.Frames(40); // wave three's first enemies are out, wave one's still on the way

        // With wave three's enemies out and wave one's still on the way, the placement is refused
        // and the message says so.
        play.Drop();

        Assert.Equal(score, play.logic.score);
        Assert.Equal("Anti Spam", play.logic.messageDisplay.text);
    }

    [Fact]
    public void AWallTakesEnemiesAndTurnsToPathWhenWorn()
    {
        Play play = new Play(14); // an upright bar of path, a wall at its foot
        for (int i = 0; i < 7; i++) { play.Tap("leftArrow"); }
        play.logic.waveList[0].row = 0;
        play.Drop();
        cellObject wall = play.logic.mainGrid[5, 0];
        Assert.Equal(1, wall.isWall);

        play.Until(() => play.Heard("sound: enemyDeath1") == 1);
        Assert.Equal(9, wall.health);
        play.Frames(1);
        // After one enemy's death the wall has 9 health, and a frame later its sprite alpha is
        // 0.94.
        Assert.Equal(0.94f, wall.gameObject.GetComponent<SpriteRenderer>().color.a, 3);

        wall.health = 1;
        play.Until(() => play.Heard("sound: enemyDeath1") == 2);
        // A wall worn to 0 health becomes hollow path, and later enemies walk over it to the
        // player.
        Assert.Equal((0, 1), (wall.isWall, wall.isHollow));
        play.Until(() => play.logic.playerHealth < 20);
        Assert.Equal(2, play.Heard("sound: enemyDeath1"));
    }

    [Fact]
    public void AHighScoreIsSavedOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt("highScore", 5);
        Play play = new Play(1, startingHealth: 1);
        play.logic.waveList[0].row = 0;
        play.Drop();

        play.Until(() => play.logic.gameOverPopup.activeSelf);

        Assert.Equal("1", play.logic.gameOverScoreDisplay.text);
        // A final score of 1 does not beat the stored 5, so 5 stays.
        Assert.Equal(5, PlayerPrefs.GetInt("highScore"));
    }
}
