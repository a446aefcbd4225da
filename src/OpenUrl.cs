/*
 * Opens the configured url through Application.OpenURL when Open is called.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour {

    public string url = string.Empty;

    public void Open()
    {
        Application.OpenURL(url);
    }

}
