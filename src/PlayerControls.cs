/*
 * Gives each game control its own input action, bound to one keyboard key and grouped under
 * gameplay. Enable switches on all twelve actions, and it must run before the actions are read.
 */
using UnityEngine.InputSystem;

// the game's input actions, one per control, each bound to its key
public class PlayerControls
{
    public GameplayActions gameplay = new GameplayActions();

    public class GameplayActions
    {
        public InputAction left = new InputAction("<Keyboard>/leftArrow");
        public InputAction right = new InputAction("<Keyboard>/rightArrow");
        public InputAction up = new InputAction("<Keyboard>/upArrow");
        public InputAction down = new InputAction("<Keyboard>/downArrow");
        public InputAction rotate = new InputAction("<Keyboard>/x");
        public InputAction select = new InputAction("<Keyboard>/space");
        public InputAction menu = new InputAction("<Keyboard>/escape");
        public InputAction quit = new InputAction("<Keyboard>/q");
        public InputAction range = new InputAction("<Keyboard>/tab");
        public InputAction cheatStep1 = new InputAction("<Keyboard>/leftCtrl");
        public InputAction cheatStep2 = new InputAction("<Keyboard>/t");
        public InputAction resetScore = new InputAction("<Keyboard>/delete");
    }

    /// <summary>
    /// An action added to GameplayActions also needs a line here, or it is never enabled.
    /// </summary>
    public void Enable()
    {
        gameplay.left.Enable();
        gameplay.right.Enable();
        gameplay.up.Enable();
        gameplay.down.Enable();
        gameplay.rotate.Enable();
        gameplay.select.Enable();
        gameplay.menu.Enable();
        gameplay.quit.Enable();
        gameplay.range.Enable();
        gameplay.cheatStep1.Enable();
        gameplay.cheatStep2.Enable();
        gameplay.resetScore.Enable();
    }
}
