/*
 * The constructor fills enemyList with type 1 entries and sets row by matching waveNumber against
 * fixed cases; a number below 1 matches none and leaves the list empty with row at 999.
 */
using System.Collections.Generic;
using UnityEngine;
public class wave
{ // Define a wave the game needs to create - all the enemies in it and what row the failure barrier will be on.
    public List<int> enemyList = new List<int>();
    public int row = 999;

    /// <summary>
    /// Enemy counts go 5, 10, 15 and then stay at 15, while row rises by 4 per wave from 5, so wave
    /// 3 gives 13.
    /// </summary>
    public wave(int waveNumber)
    {
        if (waveNumber == 1)
        {
            for (int a = 0; a < 5; a++)
            {
                enemyList.Add(1);
            }
            row = 5;
        }

        if (waveNumber == 2)
        {
            for (int a = 0; a < 10; a++)
            {
                enemyList.Add(1);
            }
            row = 9;
        }

        if (waveNumber == 3)
        {
            for (int a = 0; a < 15; a++)
            {
                enemyList.Add(1);
            }
            row = 13;
        }

        if (waveNumber == 4)
        {
            for (int a = 0; a < 15; a++)
            {
                enemyList.Add(1);
            }
            row = 17;
        }

        if (waveNumber == 5)
        {
            for (int a = 0; a < 15; a++)
            {
                enemyList.Add(1);
            }
            row = 21;
        }

        if (waveNumber == 6)
        {
            for (int a = 0; a < 15; a++)
            {
                enemyList.Add(1);
            }
            row = 25;
        }

        // Past wave 6 the row is computed with the same step of 4: wave 7 gives 7 * 4 + 1 = 29,
        // and wave 10 gives 41.
        if (waveNumber > 6)
        {
            for (int a = 0; a < 15; a++)
            {
                enemyList.Add(1);
            }
            row = waveNumber * 4 + 1;
        }

    }
}
