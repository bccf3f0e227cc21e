/*
 * Turns a drag by one touch on the right half of the screen, or the mouse while space is held,
 * into camera rotation. Update picks the touch that drives rotation and stores an anchor offset by
 * the camera's current angles over sensitivity. Each frame it maps the distance from that anchor
 * back into pitch and yaw, so a drag carries on from the present view. UpdateTouch re-anchors with
 * the same formula.
 */
using UnityEngine;

/// <summary>
/// This class controls the camera rotation input from the player.
/// </summary>
public class PlayerManager : MonoBehaviour {

    /// <summary>
    /// Set once a touch has been chosen for the current press; cleared on release or when a finger
    /// lifts, which forces a new choice.
    /// </summary>
    private bool save;
    /// <summary>
    /// Touch count at the last choice; comparing against it detects fingers added or lifted.
    /// </summary>
    private int touchCount;

    private bool touchRotationDown;
    private Vector3 touchRotationPosition;
    private Vector3 delta;
    private float angleX;
    /// <summary>
    /// Index of the touch driving rotation, or -1 while none is chosen.
    /// </summary>
    private int touchRotation = -1;

    private Transform cam;
    private GameManager gm;

    public bool fullCameraController;
    public float sensitivity = 0.01f;

    // Use this for initialization
    void Start () {
        cam = Camera.main.transform;
        gm = GameManager.Instance;
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKey(KeyCode.Space) || Input.touchCount > 0)
        {
            // A lifted finger shifts the indices of the touches after it, so the rotating touch is
            // chosen and anchored again.
            if (Input.touchCount < touchCount)
            {
                touchRotation = -1;
                touchRotationDown = false;
                touchCount = Input.touchCount;
                save = false;
            }

            // A control is chosen only on a new press, or when a finger is added or lifted; with
            // space held no touch is picked.
            if((!save && !Input.GetKey(KeyCode.Space)) || Input.touchCount > touchCount)
            {
                // The lowest-index touch on the right half wins, since later ones fail the
                // touchRotation == -1 test.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).position.x > Screen.width / 2 && touchRotation == -1)
                    {
                        touchRotation = i;
                    }
                }

                touchCount = Input.touchCount;
                save = true;
            }

            // Rotation goes on only while the chosen touch still exists and stays on the right
            // half; otherwise touchRotationDown is cleared so the next press re-anchors.
            if (Input.GetKey(KeyCode.Space) || (Input.touchCount > touchRotation && touchRotation != -1 && Input.GetTouch(touchRotation).position.x > Screen.width / 2))
            {
                if (!touchRotationDown)
                {
                    if(!Input.GetKey(KeyCode.Space))
                    {
                        // The anchor is the finger position minus the camera angles scaled by
                        // 1/sensitivity, so the first delta times sensitivity gives back the
                        // current angles. Example: with sensitivity 0.01, yaw 90 and pitch 10, the
                        // offset is (9000, -1000), delta is (9000, -1000), yaw is 9000*0.01 = 90
                        // and pitch is -(-1000)*0.01 = 10.
                        touchRotationPosition = new Vector3(Input.GetTouch(touchRotation).position.x, Input.GetTouch(touchRotation).position.y, 0) - new Vector3((cam.eulerAngles.y) * 1 / sensitivity, -(cam.eulerAngles.x) * 1 / sensitivity, 0);
                    } else
                    {
                        touchRotationPosition = Input.mousePosition - new Vector3((cam.eulerAngles.y) * 1 / sensitivity, -(cam.eulerAngles.x) * 1 / sensitivity, 0);
                    }
                    touchRotationDown = true;
                }
                else
                {
                    if (!Input.GetKey(KeyCode.Space))
                    {
                        delta = (new Vector3(Input.GetTouch(touchRotation).position.x, Input.GetTouch(touchRotation).position.y, 0) - touchRotationPosition);
                    } else
                    {
                        delta = (Input.mousePosition - touchRotationPosition);
                    }
                    angleX = -delta.y * sensitivity;
                             
                    // Pitch is applied only inside these bands, within 80 degrees either way, with
                    // 280 to 440 covering the same range wrapped past 360.
                    if ((angleX <= 0 && angleX > -80) || (angleX > 280 && angleX < 360) || (angleX >= 0 && angleX < 80) || (angleX >= 360 && angleX < 440))
                    {
                        if (!fullCameraController)
                        {
                            cam.eulerAngles = new Vector3(-delta.y * sensitivity, gm.player.transform.eulerAngles.y, 0);
                        } else
                        {
                            cam.eulerAngles = new Vector3(-delta.y * sensitivity, delta.x * sensitivity, 0);
                        }
                    }
                    else
                    {
                        // Outside the bands the current pitch is pinned to the nearer limit: 180
                        // to 280 becomes 280, and 80 to 180 becomes 80.
                        if(cam.eulerAngles.x > 180)
                        {
                            if(cam.eulerAngles.x < 280)
                            {
                                cam.eulerAngles = new Vector3(280, gameObject.transform.eulerAngles.y, 0);

                            }

                        }
                        if(cam.eulerAngles.x < 180)
                        {
                            if(cam.eulerAngles.x > 80)
                            {
                                cam.eulerAngles = new Vector3(80, gameObject.transform.eulerAngles.y, 0);

                            }
                        }
                    }

                    if (!fullCameraController)
                    {
                        // Without fullCameraController the horizontal drag turns the player
                        // object, whose yaw the camera copies.
                        gm.player.transform.eulerAngles = new Vector3(0, delta.x * sensitivity, 0);
                    }
                }

            } else
            {
                touchRotationDown = false;
            }
        } else
        {
            // With nothing held, the drag ends and the chosen touch is cleared so the next press
            // starts fresh.
            touchRotationDown = false;
            if (save)
            {
                touchRotation = -1;
                save = false;
            }
        }
    }

    /// <summary>
    /// Fixes the camera if the player moves, so the camera doesn't instantly move
    /// </summary>
    public void UpdateTouch()
    {
        // Uses the same gating and anchor formula as Update, so the next delta reproduces the
        // camera's present angles instead of a stale offset.
        if (Input.GetKey(KeyCode.Space) || Input.touchCount > 0)
        {
            if(Input.GetKey(KeyCode.Space) || (Input.touchCount > touchRotation && touchRotation != -1 && Input.GetTouch(touchRotation).position.x > Screen.width / 2))
            {
                if (!Input.GetKey(KeyCode.Space))
                {
                    touchRotationPosition = new Vector3(Input.GetTouch(touchRotation).position.x, Input.GetTouch(touchRotation).position.y, 0) - new Vector3((cam.eulerAngles.y) * 1 / sensitivity, -(cam.eulerAngles.x) * 1 / sensitivity, 0);
                }
                else
                {
                    touchRotationPosition = Input.mousePosition - new Vector3((cam.eulerAngles.y) * 1 / sensitivity, -(cam.eulerAngles.x) * 1 / sensitivity, 0);
                }
            }
        }
    }
}
