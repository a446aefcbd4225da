using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    public Transform camTransform;
    /// <summary>
    /// Static state means one shared shake for all instances; ShakeCamera works without any
    /// reference.
    /// </summary>
    public static float shakeDuration = 0f;
    private static bool _isActive;
    // How long the object should shake for.
    
    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        _isActive = false;
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {

        // Rest position is captured on enable; moving the camera while enabled will be undone when
        // a shake ends.
        originalPos = camTransform.localPosition;
    }

    void Update()
    {

        if (_isActive)
        {

            if (shakeDuration > 0f)
            {
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                // decreaseFactor 1 makes duration count down in real seconds; higher values
                // shorten the shake.
                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                _isActive = false;
                shakeDuration = 0f;
                camTransform.localPosition = originalPos;
            }
        }
    }
    
    /// <summary>
    /// A new call overrides the remaining duration rather than adding to it.
    /// </summary>
    public static void ShakeCamera(float duration)
    {
        _isActive = true;
        shakeDuration = duration;
    }
}
