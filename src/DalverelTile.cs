/*
 * Holds one grid tile's value, grid position, scene object and the slide, pop and fade state that
 * the game view reads and updates.
 */
using UnityEngine;

public class DalverelTile
{
		public int row;
		public int column;

		// Target
		public int targetRow;
		public int targetColumn;
		public Transform targetTransform;

		public Vector3 target;
		public bool mergeable;
		public bool popOnFirstDraw;
		public bool shouldFade;
		public bool isFading;
		public int value;
		public GameObject gameObject;
		public float journeyLength;
		public float distCovered;
		public float fracJourney;

		public DalverelTile ()
		{

		}
	
		public DalverelTile (int c, int r)
		{
				column = c;
				row = r;
		}
		
		// Use this for initialization
		void Start ()
		{
            Debug.Log("DalverelTile Start");
		}
	
	/// <summary>
	/// Once the object is above y -0.9 with shouldFade set, it switches to fading and loses 0.05
	/// sprite alpha per call, clamped at zero.
	/// </summary>
	void FixedUpdate ()
	{
        Debug.Log("DalverelTile FixedUpdate");
		if (gameObject != null) {
			if(gameObject.transform.position.y > -0.9f && shouldFade){
				shouldFade = false;
				isFading = true;
			}
			if (isFading && gameObject!=null) {
				Color c = gameObject.GetComponent<SpriteRenderer>().color;
				c.a -= 0.05f;
				if (c.a <= 0f) {
					c.a = 0f;
					isFading=false;
				}
				gameObject.GetComponent<SpriteRenderer>().color = c;
			}
		}
	}
}
