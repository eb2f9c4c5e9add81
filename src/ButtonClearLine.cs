using UnityEngine;
using UnityEngine.UIElements;

public class ButtonClearLine : MonoBehaviour
{
    public Button clearButton; // Assign the Button UI element in the Inspector
    public Button extraButton;
    private void Start()
    {
        
    }
    private void Update()
    {

    }
    /// <summary>
    /// Only writes a message to the console; nothing else happens on click.
    /// </summary>
    public void TaskOnClick()
    {
        Debug.Log("You have clicked the button!");
    }

}
