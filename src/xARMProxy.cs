/*
 * Empty MonoBehaviour that ExecuteInEditMode lets run outside play mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour
{
}
