using UnityEngine;

/// <summary>
/// Moves this object to a given x and y while holding it at a fixed depth.
/// </summary>
public class mouseFollow : MonoBehaviour
{
    /// <summary>
    /// Fixed z for this object; x and y come from UpdatePosition.
    /// </summary>
    float zOffset = -0.5f;

    // Start is called before the first frame update
    void Start()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, zOffset);
    }

    public void UpdatePosition(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, pos.y, zOffset);

    }
}
