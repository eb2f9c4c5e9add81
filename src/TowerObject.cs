/*
 * Draws a tower's range as a circle with a LineRenderer. Start reads the parent's LogicScript to
 * set the radius and builds the points once. Update then sets the circle's brightness and
 * visibility each frame from the parent's showRanges and the tower's isPending.
 */
using UnityEngine;

//draws a circle around the range of the tower

public class TowerObject : MonoBehaviour
{
    public int x;
    public int y;
    
    public float fireTimer;
    public float fireRate;

    public GameObject towerGameObject;

    public int isPending;

    LineRenderer line;

    public float range = 4f;

    int showRange;

    private LogicScript parentScript;

    [Range(0, 50)]
    public int segments = 50;
    [Range(0, 5)]
    public float xradius = 5;
    [Range(0, 5)]
    public float yradius = 5;
    Color lineColorDim = new Color(0.2f, 0.3f, 0.3f, 0.5f);
    Color lineColorBright = new Color(0.2f, 0.3f, 0.3f, 0.8f);

    void Start()
    {
        parentScript = gameObject.transform.parent.GetComponent<LogicScript>();
        // The radius is the parent's backgroundScale times range, overriding the inspector value;
        // for example, scale 0.5 and range 4 give 2.
        xradius = parentScript.backgroundScale * range;
        yradius = xradius;
        line = gameObject.GetComponent<LineRenderer>();

        line.SetWidth(0.02f, 0.02f);


        line.SetColors(lineColorDim, lineColorDim);

        line.positionCount = segments + 1;
        // Points are local to the tower, so the circle moves with it.
        line.useWorldSpace = false;

        CreatePoints();
    }

    void Update()
    {
        if (parentScript.showRanges == 1)
        {
           line.SetColors(lineColorBright, lineColorBright);
        }
        else
        {
            line.SetColors(lineColorDim, lineColorDim);
        }

        // The circle shows when ranges are on globally or this tower's isPending is 2.
        if (parentScript.showRanges == 1 || isPending == 2)
        {
            GetComponent<LineRenderer>().enabled = true;
        }
        else
        {
            GetComponent<LineRenderer>().enabled = false;
        }
    }

    void CreatePoints()
    {
        float x;
        float y;
        float angle = 20f;

        // There are segments + 1 points, so the last lands at 20 + 360 degrees, the same spot as
        // the first, closing the loop.
        for (int i = 0; i < (segments + 1); i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * xradius;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * yradius;

            line.SetPosition(i, new Vector3(x, y, 0));

            angle += (360f / segments);
        }
    }
}
