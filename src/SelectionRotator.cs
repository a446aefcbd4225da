/*
 * Spins its transform about the z axis at 120 degrees per second while ActivateSelectors has it
 * switched on.
 */
using UnityEngine;

public class SelectionRotator : MonoBehaviour {

    Transform _trans;

    bool _isActive;

    float speed = 120;

    private void Start()
    {
        _trans = transform;
    }
    void Update () {
        if (_isActive) _trans.Rotate(Vector3.forward, speed * Time.deltaTime);
    }

    public void ActivateSelectors(bool active) {
        _isActive = active;
    }
}
