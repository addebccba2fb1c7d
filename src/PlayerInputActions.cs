using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: the Player map, with Move as a 3D vector.
/// </summary>
public class PlayerInputActions
{
    public PlayerActions Player = new PlayerActions();

    public class PlayerActions
    {
        public InputAction Move = new InputAction("Move");

        public void Enable() => Move.Enable();

        public void Disable() => Move.Disable();
    }
}
