// Stand-in for the HSBColor helper that the Unity project carried beside its scripts: a colour as hue,
// saturation, brightness and alpha, with the members that src/DalverelColors.cs uses.
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}
}
