/*
 * Holds one grid cell's state flags and world position, and owns at most one spawned GameObject
 * kept in step with that position. newGameObject and resetType destroy any existing object before
 * replacing or clearing it, while setWorldPosition and updatePosition move the object to worldX,
 * worldY, worldZ.
 */
using JetBrains.Annotations;
using UnityEngine;

public class cellObject : ScriptableObject
{
    public float worldX = 9999;
    public float worldY = 9999;
    public float worldZ = 9999;
    public int isTower = 0;
    public int isWall = 0;
    public bool isEmpty = true;
    public int isSolid = 0;
    public int isHollow = 0;
    public int isPending = 0;
    public int errorCell = 0;
    public int towerType = 0;
    public int health = 0;
    public GameObject gameObject;

    public void resetType()
    {
        // worldZ is zeroed but worldX and worldY are kept, so the cell keeps its place on the
        // grid.
        worldZ = 0;
        isTower = 0;
        isWall = 0;
        isEmpty = true;
        isSolid = 0;
        isHollow = 0;
        isPending = 0;
        errorCell = 0;
        towerType = 0;
        health = 0;
        if (gameObject)
        {
            Destroy(gameObject);
        }

    }
    public void newGameObject(GameObject gameObjectPrefab)
    {
        if (gameObject)
        {
            Destroy(gameObject);
        }
        // Spawned at the origin, then moved at once by updatePosition to the cell's stored
        // coordinates.
        gameObject = Instantiate(gameObjectPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        updatePosition();
    }
    public void setWorldPosition(Vector2 worldXYIn) // Used for initial setting of world position, so we don't need to pass and then set X and Y separately.
    {
        worldX = worldXYIn.x;
        worldY = worldXYIn.y;
        updatePosition();

    }

    public void updatePosition()
    {
        if (gameObject)
        {
            gameObject.transform.position = new Vector3(worldX, worldY, worldZ);
        }

    }

}
