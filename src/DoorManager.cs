using UnityEngine;

/// <summary>
/// A door that a tap opens and another tap closes.
/// </summary>
public class DoorManager : MonoBehaviour {

    public enum DoorState { None, Opened, Closed }

    private DoorState state = DoorState.None;

    /// <summary>
    /// None until the player first opens the door.
    /// </summary>
    public DoorState DoorStatus()
    {
        return state;
    }

    void OnMouseDown()
    {
        state = state == DoorState.Opened ? DoorState.Closed : DoorState.Opened;
    }
}
