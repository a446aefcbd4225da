/*
 * Caches the Animator on the same object and its parameter count when the component starts.
 */
using UnityEngine;

public class MenuAnimatorHelper : MonoBehaviour
{
    private Animator animator;
    private int ParametersCount;

    private void Start()
    {
        animator = GetComponent<Animator>();
        ParametersCount = animator.parameterCount;
    }

    public void ResetTriggers()
    {

    }
}
