/*
 * Pairs a scene object with a target position and a lock value.
 */
using UnityEngine;

public class DalverelMovableObject : Object
{
	public GameObject gameObject;
	public Vector3 target;
	public int lockValue;
}
