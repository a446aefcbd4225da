/*
 * Makes its object pulse endlessly between its starting scale and that scale times scaleAmount,
 * with speed setting how fast lerp runs between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameObjectScalePulse : MonoBehaviour
{
	private Transform _trans;
	private Vector3 originalScale;
	public float scaleAmount;
	
	public float speed;
	
	private float lerp;
	
	/// <summary>
	/// Holds +1 while growing and -1 while shrinking. With speed 1 and scaleAmount 1.2, a scale of
	/// 1 reaches 1.2 after about a second.
	/// </summary>
	private int forward;
	
	private void Start()
	{
		forward = 1;
		_trans = transform;
		originalScale = _trans.localScale;
		lerp = 0;
	}

	private void Update()
	{
		if(gameObject.activeInHierarchy)
		{
			if (forward > 0)
			{
				lerp += Time.deltaTime * speed;
				_trans.localScale = Vector3.Lerp(originalScale, originalScale * scaleAmount, lerp);
				if (lerp >= 1)
				{
					forward = -1;
				}
			}
			else
			{
				lerp -= Time.deltaTime * speed;
				_trans.localScale = Vector3.Lerp(originalScale, originalScale * scaleAmount, lerp);
				if (lerp <= 0)
				{
					forward = 1;
				}
			}
		}
	}
}
