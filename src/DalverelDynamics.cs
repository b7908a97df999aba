using UnityEngine;

public class DalverelDynamics {

	static int _level;
	
	public static void setLevel(int level) {
		_level = level;
	}
	
	/// <summary>
	/// Level 1 gives hardness 2, 4 moves, lock power 3.3, about 9.85 locks, and about 12.3 tiles.
	/// tileAvg is log2(12.3/4), about 1.62.
	/// </summary>
	public static float hardness() {
		// Equilibrium due to level
		return Mathf.Pow (_level, 0.3f) + 1;
	}
			
    public static float moveCount() {
		// Number of moves
		return hardness() + 2;
    }
              
    public static float lockPow2() {
		// Power of lock numbers
		return hardness() * 1f + 1.3f;
    }
    
    public static float lockTotal() {
		// The average number of lock tiles
        return Mathf.Pow(2, lockPow2());
    }

    public static float tileTotal() {
        return lockTotal() * (1.25f + _level * 0.002f);
    }

    public static float tileAvg() {
        return Mathf.Log(tileTotal() / moveCount()) / Mathf.Log(2);
    }
}
