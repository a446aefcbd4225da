/*
 * Component with two inspector-set window fields and a method that takes an animation clip.
 */
using UnityEngine;

public class AnimationControler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
    public GameObject WindowToClose;
    public GameObject WindowToOpen;

    public void PlaySimpleClip(AnimationClip clip)
    {

        GetComponent<Animator>().HasState(0, 0);
    }

}
