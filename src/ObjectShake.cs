using System;
using UnityEngine;

/// <summary>
/// Moves the target transform to random offsets around its starting local position for a set time,
/// then puts it back and hides its parent's CanvasGroup.
/// </summary>
public class ObjectShake : MonoBehaviour
{
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;

    // How long the object should shake for.
    public float shakeDuration;

    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    public bool _isActive;
    Vector3 originalPos;

    void Awake()
    {
        _isActive = false;
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    /// <summary>
    /// Each shaking frame picks a fresh random offset from the position stored at start, so offsets
    /// never add up and the object stays near its origin.
    /// </summary>
    void Update()
    {
        if (_isActive)
        { 
            if (shakeDuration > 0)
            {
                camTransform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;

                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                // On finish the position is restored and the parent canvas group is faded to zero,
                // so the parent must carry a CanvasGroup.
                _isActive = false;
                shakeDuration = 0f;
                camTransform.localPosition = originalPos;
                camTransform.parent.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    /// <summary>
    /// The current position is taken as the rest point, unless a shake is still running, whose rest
    /// point is kept.
    /// </summary>
    public void ShakeThing(float duration)
    {
        shakeDuration = duration;
        if (!_isActive)
            originalPos = camTransform.localPosition;
        _isActive = true;
    }
}
