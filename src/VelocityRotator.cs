/*
 * Spins a cap's child visual in proportion to the parent rigidbody's speed and settles the cap
 * once it slows. CanPollVelocity opens a polling window that FixedUpdate extends while the cap
 * keeps moving. SetTurn marks the cap as the moving side, which lets it brake earlier.
 */
using UnityEngine;

public class VelocityRotator : MonoBehaviour {

    Rigidbody parentRb;
    float rotationForce;
    int dir;
    float rotationFactor;
    bool _canPoll;

    float timePolling;
    public Vector3 rotationDir;

    GlobalGameManager gm;

    bool _isMyTurn;

    void Start () {
        rotationFactor = 0.5f;
        dir = 1;
        parentRb = transform.parent.GetComponent<Rigidbody>();
        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();
    }
	
	void FixedUpdate () {
        // Keeps running for 1.5 s after CanPollVelocity, even before any motion has started.
        if (_canPoll || Time.time - timePolling <= 1.5f) {
            float velocity = parentRb.velocity.sqrMagnitude;
            if (velocity > 0.008f) {
                if (_isMyTurn) {
                    // On the cap's own turn, once half a second has passed, slow motion gets drag
                    // 3 to bring the cap to rest.
                    if (Time.time - timePolling > 0.5f) {
                        if (velocity < 0.3f) {
                            parentRb.drag = 3f;
                        }
                    }
                }

                _canPoll = true;
                // Squared speed times 0.5, capped at 7.5 and added to the Euler angles each step:
                // speed 3 gives 4.5, and speed 5 gives 12.5, which is cut to 7.5.
                rotationForce = parentRb.velocity.sqrMagnitude * rotationFactor;

                rotationForce = Mathf.Clamp(rotationForce, 0.0f, 7.5f);

                rotationForce *= dir;

                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + rotationForce * rotationDir);
            }
            else if (Time.time - timePolling >= 1f) {
                parentRb.drag = 3f;
                _isMyTurn = false;
                _canPoll = false;
            }
        }
	}

    public void ChangeRotationDirection() {
        dir = -dir;
    }

    public void SetTurn() {
        _isMyTurn = true;
    }

    public void CanPollVelocity() {
        _canPoll = true;
        timePolling = Time.time;
    }
}
