/*
 * On request, shakes every ObjectShake found in the scene at Awake, passing 1 to each.
 */
using UnityEngine;

public class ShakeGoalLetters : MonoBehaviour
{
	private ObjectShake[] objects;

	private void Awake()
	{
		objects = GameObject.FindObjectsOfType<ObjectShake>();
	}
	public void ShakeThings()
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].ShakeThing(1);
		}
	}
}
