using UnityEngine;

/// <summary>
/// Looks up the Animator on this object when the scene starts.
/// </summary>
public class MenuAnimatorHelper : MonoBehaviour
{
    private Animator animator;
    private int ParametersCount;

    private void Start()
    {
        animator = GetComponent<Animator>();
        // Reads parameterCount from a second GetComponent call.
        ParametersCount = GetComponent<Animator>().parameterCount;
    }

    public void ResetTriggers()
    {

    }
}
