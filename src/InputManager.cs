/*
 * Turns mouse or touch input into aiming a cap. A Fire1 press raycasts from the first touch and,
 * on hitting a playerController, makes that cap the current one. While a button is held, the
 * mouseFollow helper moves to the input's world position and the cap is told it is being dragged.
 * A second touch mirrors the aim around the cap, and when the touch count drops back to zero the
 * shot is released. Activate and Deactivate gate all of this, and ResetShot clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour {

    playerController currentChapa;

    int currentTouches;

    Camera cam;

    float initDragging;
    float minDraggingTime;

    mouseFollow mf;

    ArrowRotation arrow;

    bool _inverseDir;
    bool _canShoot;

    private Vector3 lastInputPos;

    // Use this for initialization
    void Start () {
        lastInputPos = Vector3.zero;
        _inverseDir = false;
        mf = GameObject.Find("mouseHelperBegin").GetComponent<mouseFollow>();
        cam = Camera.main;
        currentChapa = null;
        currentTouches = 0;
        // A release less than a quarter second after grabbing a cap puts its aura back without
        // firing.
        minDraggingTime = 0.25f;
        _canShoot = true;
        arrow = GameObject.FindGameObjectWithTag("helperArrow").GetComponent<ArrowRotation>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!_canShoot) {
            return;
        }
        // This runs before the press checks below, so a cap picked this frame starts dragging on
        // the next frame.
        if (currentChapa != null) {
            // Fire2 is checked before Fire1, so with two fingers down the mirrored second touch
            // drives the aim.
            if (Input.GetButton("Fire2")) {
                mf.UpdatePosition(cam.ScreenToWorldPoint(GetTouchPosition(1)));
                currentChapa.Dragging(true);
            } else if (Input.GetButton("Fire1")) {
                mf.UpdatePosition(cam.ScreenToWorldPoint(GetTouchPosition(0)));
                currentChapa.Dragging(true);
            }

        }

        if (Input.GetButtonDown("Fire1")) {
            if (currentTouches == 0) {
                RaycastHit h;
                Ray eventRay = cam.ScreenPointToRay(GetTouchPosition(0));
                if (Physics.Raycast(eventRay, out h)) {
                    if (h.transform.GetComponent<playerController>()) {
                        mf.UpdatePosition(cam.ScreenToWorldPoint(GetTouchPosition(0)));
                        initDragging = Time.time;
                        currentChapa = h.transform.GetComponent<playerController>();
                    }
                }
            } else {
                RaycastHit h;
                Ray eventRay = cam.ScreenPointToRay(GetTouchPosition(0));
                if (Physics.Raycast(eventRay, out h)) {
                    if (h.transform.GetComponent<playerController>() && h.transform.GetComponent<playerController>() != currentChapa) {
                        mf.UpdatePosition(cam.ScreenToWorldPoint(GetTouchPosition(0)));
                        initDragging = Time.time;
                        currentChapa = h.transform.GetComponent<playerController>();
                    }
                }
                // A new Fire1 press while touches are counted restarts the count, so it reads 1
                // after the increment.
                currentTouches = 0;
            }
            currentTouches++;
        }

        if (Input.GetButtonDown("Fire2")) {
            currentTouches++;
            // The first second-finger press moves the helper through GetTouchPosition(1), which
            // turns mirroring on when a cap is held.
            if (!_inverseDir) {
                mf.UpdatePosition(cam.ScreenToWorldPoint(GetTouchPosition(1)));
            }
        }

        if (Input.GetButtonUp("Fire1")) {
            currentTouches--;
            // Only the last lift ends the shot; lifting one of two fingers keeps the cap selected.
            if (currentChapa != null && currentTouches == 0) {
                currentChapa.ManageAura(true);
                if (Time.time - initDragging >= minDraggingTime) {
                    currentChapa.TouchUp();
                }
                _inverseDir = false;
                arrow.DeactivateArrow();
                currentChapa = null;
            }
        }

        if (Input.GetButtonUp("Fire2")) {
            currentTouches--;
            if (currentChapa != null && currentTouches == 0) {
                currentChapa.ManageAura(true);
                if (Time.time - initDragging >= minDraggingTime) {
                    currentChapa.TouchUp();
                }
                _inverseDir = false;
                arrow.DeactivateArrow();
                currentChapa = null;
            }
        }
	}

    /// <summary>
    /// Needs at least touchN + 1 active touches, because it reads Input.touches directly. A z of 10
    /// places the screen point 10 units in front of the camera for ScreenToWorldPoint.
    /// </summary>
    private Vector3 GetTouchPosition(int touchN) {

        Vector3 pos = new Vector3(Input.touches[touchN].position.x, Input.touches[touchN].position.y, 10f);

        // Once mirroring starts, _inverseDir stays set until the last finger lifts or ResetShot
        // runs, so lifting the second finger keeps aiming mirrored.
        if (touchN != 0 && currentChapa != null) {
            _inverseDir = true;
            Vector3 chapaTouchPos = cam.WorldToScreenPoint(currentChapa.transform.position);
            chapaTouchPos = new Vector3(chapaTouchPos.x, chapaTouchPos.y, 10f);
            // Reflects the touch through the cap's screen position: a cap at (500, 300) and a
            // touch at (600, 350) give (400, 250).
            Vector3 difference = chapaTouchPos - pos;
            pos = chapaTouchPos + difference;
            lastInputPos = pos;

        }
        else if (_inverseDir && currentTouches == 1) {
            pos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 10f);
            Vector3 chapaTouchPos = cam.WorldToScreenPoint(currentChapa.transform.position);
            chapaTouchPos = new Vector3(chapaTouchPos.x, chapaTouchPos.y, 10f);
            Vector3 difference = chapaTouchPos - pos;
            pos = chapaTouchPos + difference;

            // A mirrored point more than about 22 pixels from the last one (squared distance above
            // 500) is treated as a jump, and the previous point is kept.
            if ((lastInputPos - pos).sqrMagnitude <= 500) {
                lastInputPos = pos;
            }
            else {
                pos = lastInputPos;
            }
        }


        return pos;
    }

    public void ResetShot() {
        Input.ResetInputAxes();

        if (currentChapa != null) {
            currentChapa.ManageAura(true);
        }
        currentChapa = null;
        _inverseDir = false;
        currentTouches = 0;
        arrow.DeactivateArrow();
    }

    public void Activate() {
        _canShoot = true;
    }

    public void Deactivate() {
        _canShoot = false;
    }
}
