/*
 * Plays spark effects from a fixed pool, one per call while any is free, and plays the victory
 * effect on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlePool : MonoBehaviour
{

    public ParticleSystem[] sparks;
    public ParticleSystem victory;
    private int busySparks;

    // Use this for initialization
    void Start ()
    {
        busySparks = 0;
	}

    public void ActivateSpark(Vector3 worldPosition)
    {
        // Calls made while all sparks are busy are dropped. Each spark frees its slot 0.1 s later,
        // so three calls in a burst use indices 0, 1 and 2.
        if(busySparks < sparks.Length)
        {
            sparks[busySparks].transform.position = worldPosition;
            sparks[busySparks].Play();
            busySparks++;
            StartCoroutine(DeactivateSpark());
        }
    }

    public void Victory()
    {
        victory.Play();
    }

    private IEnumerator DeactivateSpark()
    {
        yield return new WaitForSeconds(.1f);
        busySparks--;
        if(busySparks < 0)
        {
            busySparks = 0;
        }
    }
}
