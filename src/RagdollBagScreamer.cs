/*
 * Shows a ragdoll once, beside whichever watched door first reports a state other than None.
 * Update polls both doors every frame and checks the left one first. ActivateRD moves and enables
 * the ragdoll, then removes this component so polling stops.
 */
using UnityEngine;

public class RagdollBagScreamer : MonoBehaviour {

    public DoorManager leftDoor;
    public DoorManager rightDoor;

    public GameObject ragdoll;

    public Transform leftPos;
    public Transform rightPos;

    private DoorManager.DoorState lStatus;
    private DoorManager.DoorState rStatus;

    private bool done;

    void Update()
    {
        if (!done)
        {
            if (leftDoor.DoorStatus() != DoorManager.DoorState.None)
            {
                ActivateRD(leftPos);
            }
            else if (rightDoor.DoorStatus() != DoorManager.DoorState.None)
            {
                ActivateRD(rightPos);
            }
        }
    }

    void ActivateRD(Transform pos)
    {
        done = true;
        ragdoll.transform.position = pos.position;
        ragdoll.SetActive(true);
        Destroy(this);
    }
}
