/*
 * While the mouse button is held, grows the selected UI object tagged UIZoomable toward
 * DesiredScale. When the selection moves to another object, the previous one snaps back to unit
 * scale. After release, the last object eases back to unit scale. Escape opens the quit window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonScaler : MonoBehaviour {

    public Vector3 DesiredScale;

    public float currScale;

    public Transform LastSelected;

    private Transform currSelected;

    public Image QuitWindow;

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        
        if (Input.GetMouseButton(0))
        {
                    if (currSelected != null && LastSelected != null)
                    {
                        // The snap applies only when a different object is now selected, so the
                        // object being zoomed keeps growing.
                        if (EventSystem.current.currentSelectedGameObject != null && LastSelected != EventSystem.current.currentSelectedGameObject.transform)
                        {
                            LastSelected.localScale = Vector3.one;
                        }
                    }

                    if(EventSystem.current.currentSelectedGameObject!=null)
                    if (EventSystem.current.currentSelectedGameObject.tag == "UIZoomable")
                    {


                        currSelected = EventSystem.current.currentSelectedGameObject.transform;


                        // At 60 fps the factor is about 0.17, so each frame closes a sixth of the
                        // remaining gap and the scale approaches DesiredScale smoothly.
                        currSelected.localScale = Vector3.Lerp(currSelected.localScale, DesiredScale, Time.deltaTime * 10f);
                        LastSelected = currSelected;
                    }
        }
        else if (LastSelected != null)
        {
            LastSelected.localScale = Vector3.Lerp(LastSelected.localScale, Vector3.one, Time.deltaTime * 10f);
        }


        
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            QuitWindow.gameObject.SetActive(true);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

}
