/*
 * Reacts to each collision: anything but the ball gets a spark at the first contact point and a
 * collision sound, and every hit makes the child VelocityRotator poll velocity and reverse its
 * spin.
 */
using UnityEngine;

public class playerColliderManager : MonoBehaviour
{
    private VelocityRotator myRotator;
    private ParticlePool particles;
    // Start is called before the first frame update
    void Start()
    {
        myRotator = transform.GetComponentInChildren<VelocityRotator>();
        // The particle pool is found by the object name Particles.
        particles = GameObject.Find("Particles").GetComponent<ParticlePool>();
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("ball"))
        {

        }
        else
        {
            particles.ActivateSpark(other.contacts[0].point);
            SFX.Instance.PlayChapaCollision();
        }

            myRotator.CanPollVelocity();
        myRotator.ChangeRotationDirection();
    }
}
