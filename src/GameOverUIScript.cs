/*
 * Maps the gameplay select input to the OK button: Start enables a private PlayerControls, and
 * each frame a release invokes OKbutton's onClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIScript : MonoBehaviour
{
    PlayerControls controls;

    public Button OKbutton;


    void Start()
    {
        controls = new PlayerControls(); // new input controller specific to this script
        controls.Enable();
    }

    void Update()
    {
        if (controls.gameplay.select.WasReleasedThisFrame())
        {
            OKbutton.onClick.Invoke();
        }
    }

}
