/// <summary>
/// Enumerations of ad banner sizes, vertical and horizontal screen anchoring, mockup color style,
/// and targeting values for gender, birth month and orientation.
/// </summary>
public enum AdSize {
	BANNER,
	IAB_MRECT,
	IAB_BANNER,
	IAB_LEADERBOARD,
	SMART_BANNER
}

public enum AdVerticalPosition {
	CENTER_VERTICAL,
	TOP,
	BOTTOM
}

public enum AdHorizontalPosition {
	CENTER_HORIZONTAL,
	LEFT,
	RIGHT
}

public enum AdMockupStyle {
	DARK,
	LIGHT
}

public enum AdGender {
	UNKNOWN, 
	MALE, 
	FEMALE
}

public enum AdMonth {
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}

public enum AdOrientation {
	HORIZONTAL, VERTICAL
}
