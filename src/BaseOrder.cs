/*
 * For three seconds after CanReorder, Update sets this object's local y to GetNewBaseHeight every
 * frame, keeping x and z, and then stops. GetNewBaseHeight returns 0, so during that time the
 * object is held at local height zero.
 */
using UnityEngine;

public class BaseOrder : MonoBehaviour {

    private Transform parentTransform;
    private Transform _trans;
    private bool _reorder;
    private float _timeReorder;

    // Use this for initialization
    void Start () {
        _trans = transform;
        parentTransform = _trans.parent;
	}
	
	// Update is called once per frame
	void Update ()
    {
		if(_reorder)
        {
            float newHeight = GetNewBaseHeight();
            _trans.localPosition = new Vector3(_trans.localPosition.x, newHeight, _trans.localPosition.z);

            if(Time.time - _timeReorder >= 3)
            {
                _reorder = false;
            }
        }
	}

    private float GetNewBaseHeight()
    {
        return 0f;
    }

    public void CanReorder()
    {
        _reorder = true;
        _timeReorder = Time.time;
    }
}
