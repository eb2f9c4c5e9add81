using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The game as the example joins it: its scene, one frame at a time with keys held, and what
// a player hears (the console's lines). A frame whose script throws fails the test.
public class Play
{
    public GameScene game;
    public LogicScript logic;
    public StringWriter heard = new StringWriter();
    public StringWriter errors = new StringWriter();

    public Play(int seed, int startingHealth = 20)
    {
        // Console is process-wide, so tests run one at a time.
        Console.SetOut(heard);
        Console.SetError(errors);
        game = new GameScene(seed);
        logic = game.logic;
        logic.startingHealth = startingHealth;
        Frames(6); // started, and moveDelay gone by
    }

    public bool Frames(int count, params string[] keys)
    {
        bool running = true;
        // Only the last frame's result is returned.
        for (int i = 0; i < count; i++) { running = game.scene.Frame(keys); }
        // Any error text, from any frame so far, fails the test.
        Assert.Equal("", errors.ToString());
        return running;
    }

    // press and let go, then wait out moveDelay
    public void Tap(params string[] keys)
    {
        Frames(1, keys);
        Frames(5);
    }

    public void Drop()
    {
        Frames(30, "downArrow");
        Tap("space");
    }

    // run until the condition holds, a minute of frames at most
    public void Until(Func<bool> condition)
    {
        // Gives up quietly after 3600 frames; the asserts that follow catch a condition that never
        // held.
        for (int i = 0; i < 3600 && !condition(); i++) { Frames(1); }
    }

    public int Heard(string line)
    {
        // Counts whole lines only, so a line that merely contains the text is not counted.
        return heard.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    // the board's filled cells, the piece's among them
    public HashSet<(int x, int y)> Cells()
    {
        HashSet<(int, int)> cells = new HashSet<(int, int)>();
        for (int y = 0; y < logic.sizeY; y++)
        {
            for (int x = 0; x < logic.sizeX; x++)
            {
                if (!logic.mainGrid[x, y].isEmpty) { cells.Add((x, y)); }
            }
        }
        return cells;
    }

    // a placed cell, set straight on the board
    public void Fill(int x, int y, bool hollow = false)
    {
        // Only the flags change; hollow cells are not solid.
        logic.mainGrid[x, y].isEmpty = false;
        logic.mainGrid[x, y].isSolid = hollow ? 0 : 1;
        logic.mainGrid[x, y].isHollow = hollow ? 1 : 0;
    }

    public static HashSet<(int x, int y)> Moved(IEnumerable<(int x, int y)> cells, int dx, int dy)
    {
        return cells.Select(c => (c.x + dx, c.y + dy)).ToHashSet();
    }
}
