using UnityEngine;

/// <summary>
/// Moves the player.
/// </summary>
public class PlayerMover : MonoBehaviour {

    /// <summary>
    /// Puts the player at the target's position and angles, keeping the camera drag in step.
    /// </summary>
    public void Teleport(Transform target)
    {
        transform.position = target.position;
        transform.eulerAngles = target.eulerAngles;
        GetComponent<PlayerManager>().UpdateTouch();
    }
}
