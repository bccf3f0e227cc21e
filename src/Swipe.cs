using System;
using UnityEngine;

/// <summary>
/// Reads finger swipes: each direction is true for one frame after a finger lifts having moved
/// further than minDistance, in the larger direction.
/// </summary>
public class Swipe : MonoBehaviour {

    public float minDistance = 50;

    public bool SwipeUp { get; private set; }
    public bool SwipeDown { get; private set; }
    public bool SwipeLeft { get; private set; }
    public bool SwipeRight { get; private set; }

    private Vector2 startPosition;

    void Update()
    {
        SwipeUp = SwipeDown = SwipeLeft = SwipeRight = false;
        if (Input.touchCount == 0) return;

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            startPosition = touch.position;
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            float x = touch.position.x - startPosition.x;
            float y = touch.position.y - startPosition.y;
            if (Math.Max(Math.Abs(x), Math.Abs(y)) <= minDistance) return;

            // Screen y grows upwards.
            if (Math.Abs(x) > Math.Abs(y))
            {
                SwipeRight = x > 0;
                SwipeLeft = x < 0;
            }
            else
            {
                SwipeUp = y > 0;
                SwipeDown = y < 0;
            }
        }
    }
}
