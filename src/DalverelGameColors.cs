using UnityEngine;

// -----------------------------------------------------------------------
// This class is responsible for colors used in the game.
// -----------------------------------------------------------------------

public class DalverelGameColors
{
	// Background color of a tile matching to its exponent
	public static Color tileBackground;

	/// <summary>
	/// Unity only calls Start on components; this class is not a MonoBehaviour, so it is never
	/// called by the engine.
	/// </summary>
	void Start ()
	{
	}
}
