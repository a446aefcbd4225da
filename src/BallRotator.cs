/*
 * Spins a visual child of the ball to match its rolling and adds spin and impulses on contact.
 * FixedUpdate rotates the child about the axis perpendicular to the velocity and the plane normal,
 * at a rate taken from speed and radius. It adds a decaying spin about -Z stored in
 * rotationDegrees. Contact methods set that spin and push the parent Rigidbody. Unit hits push
 * along the contact normal, and wall hits speed the ball up once per roll. A corner flag set
 * beforehand bends the next fast wall hit toward the goal centre on the ball's side. CanPollParent
 * must be called to start rotation.
 */
using UnityEngine;

public class BallRotator : MonoBehaviour {

    private Rigidbody parentRb;

    private Transform _transform;

    private SphereCollider parentCollider;

    /// <summary>
    /// rotationFactor scales the visual roll; torqueFactor scales ApplyEffectForce and is replaced
    /// by SetUnitModifiers or SetUnitEffect.
    /// </summary>
    private float rotationFactor,torqueFactor;

    private bool _canPoll = false,_torqueForceApplied = false;

    private float timePolling = 0f;
    
    private Vector3 planeVector,rotationVector;

    private float rotationDegrees = 0f;

    private float effect = 1f;

    /// <summary>
    /// impulseFactor scales the push from a unit hit, minVelToBeImpulsed is the speed needed for
    /// wall effects, and wallImpulseForce gives a 1% speed-up.
    /// </summary>
    private float impulseFactor,minVelToBeImpulsed = 2.5f,wallImpulseForce = 0.01f;

    private bool _hasAlreadyImpulsed = false,_cornerImpulse = false;

    private Transform playerGoalCenter,opponentGoalCenter;
    
    private GlobalGameManager gm;
    
	// Use this for initialization
	void Start () {
        rotationDegrees = 0f;
        _torqueForceApplied = false;
        _cornerImpulse = false;
        // The object needs a parent with a Rigidbody and a SphereCollider, and the scene needs
        // objects with the three names found below.
        parentRb = transform.parent.GetComponent<Rigidbody>();
        parentCollider = transform.parent.GetComponent<SphereCollider>();
        _transform = transform;
        planeVector = Vector3.forward;
        rotationVector = Vector3.zero;
        timePolling = 0f;
        torqueFactor = 0.01f;
        rotationFactor = 0.33f;
        impulseFactor = 0.5f;
        _hasAlreadyImpulsed = false;
        playerGoalCenter = GameObject.Find("playerGoalCenter").transform;
        opponentGoalCenter = GameObject.Find("opponentGoalCenter").transform;
        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();
    }

    private void FixedUpdate()
    {
        // Rotation keeps running for at least one second after CanPollParent, even if the poll
        // flag was cleared.
        if (_canPoll || Time.time - timePolling <= 1f)
        {
            if (parentRb.velocity.sqrMagnitude >= 0.005f)
            {
                float mag = parentRb.velocity.magnitude;
                // One step's travel divided by the circumference, in degrees: at speed 5, radius
                // 0.5 and step 0.02, that is 5/0.5/6.283*360*0.02 ≈ 11.5°, or about 3.8° after
                // rotationFactor 0.33.
                float rotationValue = 360f * (mag / parentCollider.radius / (2f * Mathf.PI) ) * Time.fixedDeltaTime ;
                rotationVector = Vector3.Cross(parentRb.velocity.normalized, planeVector);
                // The spin decays at 20°/s toward zero, and the band check snaps it to zero so it
                // stops; a spin of 60 loses 0.4 per 0.02 step and reaches the band in about 3
                // seconds.
                rotationDegrees -= Time.fixedDeltaTime * Mathf.Sign(rotationDegrees) * 20f;
                if(rotationDegrees >= -1f && rotationDegrees <= 1)
                {
                    rotationDegrees = 0f;
                }
                _transform.Rotate(rotationVector * rotationValue * rotationFactor + -Vector3.forward * rotationDegrees, Space.World);
            }
            else
            {
                rotationDegrees = 0f;
                _torqueForceApplied = false;
                _hasAlreadyImpulsed = false;
                // Near-stopped ball resets spin and impulse flags; polling ends only once the
                // one-second window has passed.
                if(Time.time - timePolling > 1f)
                {
                    _canPoll = false;
                }
                return;
            }
        }
    }

    internal void ApplyEffectForce(Vector3 impactPoint)
    {
        // The impulse is along world X in proportion to the current spin.
        Vector3 rotationForce = new Vector3(rotationDegrees, 0f, 0f);
        parentRb.AddForce(rotationForce * torqueFactor, ForceMode.Impulse);
    }

    public void CanPollParent()
    {
        _canPoll = true;
        timePolling = Time.time;
    }

    internal void SendContactPointWithUnit(Vector3 point,Vector3 velocity)
    {
        float magVelocity = velocity.magnitude,magVelBall = parentRb.velocity.magnitude;
        velocity.Normalize();
        // Only unit speed above 10 counts, up to 30: speed 25 gives 15; an angle of 40° then gives
        // 40*15/10 = 60° of spin, and a push of 15*impulseFactor (7.5 at the default 0.5).
        magVelocity -= 10f;
        magVelocity = Mathf.Clamp(magVelocity, 0f, 30f);
        Vector3 center = _transform.TransformPoint(parentCollider.center);
        // The normal points from the centre to the contact, so pushing along -normal drives the
        // ball away from the hit.
        Vector3 normal = (point - center).normalized;
        rotationDegrees = Vector3.Angle(normal,velocity);
        rotationDegrees *= magVelocity/10f;
        rotationDegrees = rotationDegrees >= 60f  ? 60f  : rotationDegrees;
        rotationDegrees = rotationDegrees <= -60f ? -60f : rotationDegrees;
        parentRb.AddForce(-normal * impulseFactor * magVelocity, ForceMode.Impulse);
    }

    internal void ContactWithCorner()
    {
        _cornerImpulse = true;
    }

    internal void SendContactPointWithWall()
    {
        float magVelocity = parentRb.velocity.magnitude;
        // _hasAlreadyImpulsed clears only when FixedUpdate sees the ball nearly stopped, so later
        // wall hits in the same roll do not compound; speed 4 becomes 4.04.
        if (magVelocity >= minVelToBeImpulsed && !_hasAlreadyImpulsed)
        {
            parentRb.velocity = parentRb.velocity * (1f + wallImpulseForce);
            _hasAlreadyImpulsed = true;
        }
        // magVelocity was read before the speed-up above, so this threshold and the final speed
        // use the earlier speed.
        if (_cornerImpulse && magVelocity >= minVelToBeImpulsed)
        {
            // A negative x selects the player's half and steers toward playerGoalCenter.
            bool onPlayerSide = transform.position.x < 0f;
            Vector3 normal;
            if (onPlayerSide)
            {
                normal = (playerGoalCenter.position - transform.position).normalized;
            }
            else
            {
                normal = (opponentGoalCenter.position - transform.position).normalized;
            }
            // Speed 3 gives 45°, and any speed of 4 or more is capped at 60°; the sign flips below
            // y = 0.
            rotationDegrees = 15f * magVelocity;
            rotationDegrees = rotationDegrees >= 60f ? 60f : rotationDegrees;
            Vector3 direction = parentRb.velocity.normalized;
            // Averaging the direction with the goal direction bends the path halfway; for
            // perpendicular vectors the length is 0.707, so the final speed is about 0.78 times
            // magVelocity.
            Vector3 finalVelocity = (direction + normal)*0.5f;
            if(transform.position.y < 0f)
            {
                rotationDegrees = -rotationDegrees;
            }
            parentRb.velocity = finalVelocity * (magVelocity * 1.1f);
            _cornerImpulse = false;
        }
    }

    public bool IsPolling()
    {
        return _canPoll;
    }

    public void SetUnitModifiers(float attack,float effect)
    {
        impulseFactor = attack;
        torqueFactor = effect;
    }

    internal void SetUnitEffect(float effect)
    {
        torqueFactor = 0.01f * effect;
    }

    private void Update()
    {
        
    }
}
