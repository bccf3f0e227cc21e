using UnityEngine;

/// <summary>
/// A piece of food for the zombies. Its food-layer collider is on this object; its trigger child
/// is tagged "Food".
/// </summary>
public class BodyParts : MonoBehaviour {

    public int health = 3;
    public bool isTarget;

    /// <summary>
    /// Marks whether a zombie is going for this piece.
    /// </summary>
    public void SetAsTarget(bool target)
    {
        isTarget = target;
    }

    /// <summary>
    /// Puts the piece at pos and takes one of its health; with no health left it is eaten.
    /// </summary>
    public void StartEndEat(Transform pos)
    {
        transform.position = pos.position;
        health--;
        if (health <= 0) gameObject.SetActive(false);
    }
}
