using UnityEngine;

/// <summary>
/// Pulses the scale around the scale the object had when this was added. It is added at run time
/// with no set-up, so it carries its own defaults; a second one on the same object wakes the first
/// and removes itself.
/// </summary>
public class ScaleAnimator : MonoBehaviour
{
    public float amount = 0.1f;
    public float speed = 4f;

    private Vector3 baseScale;
    private float startTime;

    private void Awake()
    {
        ScaleAnimator first = GetComponent<ScaleAnimator>();
        if (first != this)
        {
            first.enabled = true;
            enabled = false;
            Destroy(this);
            return;
        }
        baseScale = transform.localScale;
        startTime = Time.time;
    }

    private void Update()
    {
        transform.localScale = baseScale * (1f + amount * Mathf.Sin((Time.time - startTime) * speed));
    }
}
