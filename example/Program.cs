// The host: what the Unity engine does for the game, here on a console. It builds the scene,
// runs one frame (1/60 s) for each line of standard input, which names the keys held in that
// frame, and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // the character each sprite is drawn with in the picture of the screen
    static readonly Dictionary<string, char> legend = new Dictionary<string, char>
    {
        { "backgroundGrid", '.' }, { "backgroundGridTrigger", '-' },
        { "TowerCell", '#' }, { "PathCell", '=' }, { "wall", 'W' }, { "BadCell", 'X' }, { "BadPath", 'x' },
        { "towerCannon", 'C' }, { "towerRapid", 'R' }, { "bullet", '*' }, { "enemy", 'e' },
        { "spawn", 's' }, { "spawnActivated", 'S' },
        { "upArrow", '^' }, { "downArrow", 'v' }, { "leftArrow", '<' }, { "rightArrow", '>' }, { "blockedPath", '!' },
    };

    public static void Main()
    {
        GameScene game = new GameScene(Environment.TickCount);
        LogicScript logic = game.logic;
        string[] labels = { "score", "health", "high score", "message", "game over score" };
        TextMeshProUGUI[] displays = { logic.scoreDisplay, logic.healthDisplay, logic.highScoreDisplay, logic.messageDisplay, logic.gameOverScoreDisplay };
        string[] shownTexts = { "", "", "", "", "" };
        GameObject[] popups = { logic.gameOverPopup, logic.lineClearPopup };
        bool[] shownPopups = { false, false };

        bool running = true;
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            running = game.scene.Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            for (int i = 0; i < displays.Length; i++)
            {
                if (displays[i].text != shownTexts[i])
                {
                    shownTexts[i] = displays[i].text;
                    Console.WriteLine(labels[i] + ": " + shownTexts[i]);
                }
            }
            for (int i = 0; i < popups.Length; i++)
            {
                if (popups[i].activeSelf != shownPopups[i])
                {
                    shownPopups[i] = popups[i].activeSelf;
                    Console.WriteLine(popups[i].name + (shownPopups[i] ? " shown" : " hidden"));
                }
            }
        }
        Application.Quit(); // the window closes: settings are saved
        Console.Write(Picture(game.scene, logic.backgroundScale));
    }

    // Each visible sprite as one character at its tile, the nearest (smallest z) on top, over the
    // board and the next-piece panel; points of shown range circles go just above the background.
    static string Picture(Scene scene, float tileSize)
    {
        Dictionary<(int, int), (float, char)> tiles = new Dictionary<(int, int), (float, char)>();
        int left = int.MaxValue, right = int.MinValue, bottom = int.MaxValue, top = int.MinValue;
        // board tiles sit on whole tiles; panel tiles may sit half a tile off once the camera has moved
        int Tile(float coordinate) => (int)Math.Floor(coordinate / tileSize + 0.25f);
        void Put(Vector3 position, float z, char c)
        {
            (int, int) tile = (Tile(position.x), Tile(position.y));
            if (!tiles.TryGetValue(tile, out (float z, char c) shown) || z < shown.z) { tiles[tile] = (z, c); }
        }

        foreach (GameObject gameObject in scene.objects)
        {
            if (!gameObject.activeSelf) { continue; }
            Vector3 position = gameObject.transform.position;
            SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
            {
                Put(position, position.z, legend[sprite.sprite.name]);
                if (sprite.sprite.name.StartsWith("backgroundGrid"))
                {
                    int x = Tile(position.x), y = Tile(position.y);
                    left = Math.Min(left, x); right = Math.Max(right, x); bottom = Math.Min(bottom, y); top = Math.Max(top, y);
                }
            }
            LineRenderer line = gameObject.GetComponent<LineRenderer>();
            if (line != null && line.enabled)
            {
                for (int i = 0; i < line.positionCount; i++)
                {
                    Vector3 point = line.useWorldSpace ? line.GetPosition(i) : position + line.GetPosition(i);
                    Put(point, 0.05f, line.startColor.a > 0.6f ? '+' : ':');
                }
            }
        }

        System.Text.StringBuilder picture = new System.Text.StringBuilder();
        for (int y = top; y >= bottom; y--)
        {
            System.Text.StringBuilder row = new System.Text.StringBuilder();
            for (int x = left; x <= right; x++) { row.Append(tiles.TryGetValue((x, y), out (float, char) shown) ? shown.Item2 : ' '); }
            picture.AppendLine(row.ToString().TrimEnd());
        }
        return picture.ToString();
    }
}
