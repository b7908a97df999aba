/*
 * Maps a level number to UI colors. Tile colors come from a piecewise linear RGB ramp, while door
 * and lock colors come from hue and saturation that grow with level, passed through HSVToRGB.
 * Label colors are derived as darkened or lightened complements of their backgrounds.
 */
using UnityEngine;

public class DalverelColors {

	/// <summary>
	/// Worked: level 0 gives (1, 0.9, 0.6), level 10 gives (1, 0.2, 0.1), and level 20 gives (0.6,
	/// 0.4, 1.0). Any level above 20 gets a fixed color.
	/// </summary>
	public static Color tileColorValuesForLevel(int level) {
		float r, g, b;
		if (level <= 10) {
			int valn = level;
			r = 1f;
			g = 0.9f - valn * (0.7f/10);
			b = 0.6f - valn * (0.5f/10);
		} else if (level <= 20) {
			int valn = level - 10;
			r = 1f - valn * (0.4f/10);
			g = 0.2f + valn * (0.2f/10);
			b = 0.1f + valn * (0.9f/10);
		} else {
			r = 1f;
			g = 0.8f;
			b = 0.4f;
		}
		
		if (r < 0f) {r = 0f;}
		if (g < 0f) {g = 0f;}
		if (b < 0f) {b = 0f;}
		
		return new Color (r, g, b);
	}
	
	public static Color doorColorValuesForLevel(int level) {
		// Hue rises 0.01 per level and saturation 0.01 from 0.5, so level 5 gives H=0.05, S=0.55,
		// V=0.7; locks use the same hue and saturation at V=0.4.
		float hue = 0.01f * level;
		float saturation = 0.5f + 0.01f * level;
		float value = 0.7f;
		
		return HSVToRGB(hue, saturation, value);
	}
	
	public static Color lockColorValuesForLevel(int level) {
		float hue = 0.01f * level;
		float saturation = 0.5f + 0.01f * level;
		float value = 0.4f;
		
		return HSVToRGB(hue, saturation, value);
	}
	
	// Abstraction tile colors; using complementary colors for labels
		
	public static Color colorTileBackgroundForLevel(int level) {
		Color tileColor = tileColorValuesForLevel(level);
		return new Color(tileColor.r, tileColor.g, tileColor.b, 1f);
	}
	
	public static Color colorTileLabelForLevel(int level) {
		Color tileColor = tileColorValuesForLevel(level);
		// A quarter of the complement keeps labels dark: the level 10 tile (1, 0.2, 0.1) gives
		// label (0, 0.2, 0.225).
		tileColor.r = (1f - tileColor.r) * 0.25f;
		tileColor.g = (1f - tileColor.g) * 0.25f;
		tileColor.b = (1f - tileColor.b) * 0.25f;
		
		return new Color(tileColor.r, tileColor.g, tileColor.b, 1f);
	}
	
	public static Color colorDoorForLevel(int level) {
		Color doorColor = doorColorValuesForLevel(level);
		
		return new Color(doorColor.r, doorColor.g, doorColor.b, 1f);
	}
	
	public static Color colorLockBackgroundForLevel(int level) {
		Color lockColor = lockColorValuesForLevel(level);
		
		return new Color(lockColor.r, lockColor.g, lockColor.b, 1f);
	}
	
	public static Color colorLockLabelForLevel(int level) {
		Color lockColor = lockColorValuesForLevel(level);
		
		// For levels 0 and up, saturation is at least 0.5 and no channel exceeds V=0.4, so the sum
		// stays below 1.5 and the near-white branch is taken.
		if (lockColor.r + lockColor.g + lockColor.b < 1.5f) {
			lockColor.r = 1f - lockColor.r * 0.25f;
			lockColor.g = 1f - lockColor.g * 0.25f;
			lockColor.b = 1f - lockColor.b * 0.25f;
		} else {
			lockColor.r = (1f - lockColor.r) * 0.25f;
			lockColor.g = (1f - lockColor.g) * 0.25f;
			lockColor.b = (1f - lockColor.b) * 0.25f;
		}
		
		return new Color(lockColor.r, lockColor.g, lockColor.b, 1f);
	}
	
	/// <summary>
	/// H times 6 picks a sextant, mod is the position within it, and v1, v2, v3 are the low,
	/// falling and rising channels. Worked: H=0.05, S=0.55, V=0.4 gives sel 0, mod 0.3, and the
	/// result (0.4, 0.246, 0.18).
	/// </summary>
	public static Color HSVToRGB(float H, float S, float V)
	{
	     if (S == 0f){
	        return new Color(V, V, V);
		}else if (V == 0f){
	        return new Color(0f, 0f, 0f);
		}else
	     {
	         Color col = new Color(0f, 0f, 0f);
	         float Hval = H*6f;
	         int sel = Mathf.FloorToInt(Hval);
	         float mod = Hval - sel;
	         float v1 = V * (1 - S);
	         float v2 = V * (1 - S * mod);
	         float v3 = V * (1 - S * (1 - mod));
	         // Case 0 treats hues in [-1/6, 0) like the last sextant, and case 7 wraps hues in [1,
	         // 7/6) to the first. Hues outside these ranges match no case and return black.
	         switch (sel+1){
	             case 0:
	                 col.r = V;
	                 col.g = v1;
	                 col.b = v2;
	                 break;
	             case 1:
	                 col.r = V;
	                 col.g = v3;
	                 col.b = v1;
	                 break;
	             case 2:
	                 col.r = v2;
	                 col.g = V;
	                 col.b = v1;
	                 break;
	             case 3:
	                 col.r = v1;
	                 col.g = V;
	                 col.b = v3;
	                 break;
	             case 4:
	                 col.r = v1;
	                 col.g = v2;
	                 col.b = V;
	                 break;
	             case 5:
	                 col.r = v3;
	                 col.g = v1;
	                 col.b = V;
	                 break;
	             case 6:
	                 col.r = V;
	                 col.g = v1;
	                 col.b = v2;
	                 break;
	             case 7:
	                 col.r = V;
	                 col.g = v3;
	                 col.b = v1;
	                 break;
	         }
	         // Saturation above 1, reached past level 50, makes v1 negative; these clamps pull
	         // such channels back to 0.
	         col.r = Mathf.Clamp(col.r, 0f, 1f);
	         col.g = Mathf.Clamp(col.g, 0f, 1f);
	         col.b = Mathf.Clamp(col.b, 0f, 1f);
	         return col;
	     }
	 }
}
