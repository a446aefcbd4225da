using UnityEngine;

/// <summary>
/// Marks the scroll view of the online mode cards (OnlineSetup keeps a reference); nothing asks it
/// to do anything, so it has no members.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
}
