using UnityEngine;
using Xunit;

// The level colours and the difficulty curve that locks and new tiles are drawn from.
public class RulesTests
{
	[Fact]
	public void DifficultyCurveFollowsTheLevel()
	{
		DalverelDynamics.setLevel(1);
		Assert.Equal(2f, DalverelDynamics.hardness(), 3);
		Assert.Equal(4f, DalverelDynamics.moveCount(), 3);
		Assert.Equal(9.85f, DalverelDynamics.lockTotal(), 2);
		Assert.Equal(12.33f, DalverelDynamics.tileTotal(), 2);
		Assert.Equal(1.62f, DalverelDynamics.tileAvg(), 2);
		DalverelDynamics.setLevel(0);
		Assert.Equal(1.04f, DalverelDynamics.tileAvg(), 2);
	}

	[Fact]
	public void LevelColoursRunThroughTheirThreeRanges()
	{
		AssertColor(new Color(1f, 0.55f, 0.35f), DalverelColors.colorTileBackgroundForLevel(5));
		AssertColor(new Color(0.6f, 0.4f, 1f), DalverelColors.colorTileBackgroundForLevel(20));
		AssertColor(new Color(1f, 0.8f, 0.4f), DalverelColors.colorTileBackgroundForLevel(21));
		AssertColor(new Color(0f, 0.1125f, 0.1625f), DalverelColors.colorTileLabelForLevel(5));
		AssertColor(new Color(0.7f, 0.4305f, 0.315f), DalverelColors.colorDoorForLevel(5));
	}

	[Fact]
	public void HueOutsideTheWheelGivesBlackAndSaturationIsClamped()
	{
		AssertColor(new Color(0f, 0f, 0f), DalverelColors.HSVToRGB(2f, 0.5f, 0.5f));
		AssertColor(new Color(0.5f, 0.5f, 0.5f), DalverelColors.HSVToRGB(0.3f, 0f, 0.5f));
		AssertColor(new Color(1f, 0f, 0.4f), DalverelColors.HSVToRGB(-0.1f, 1.5f, 1f));
	}

	static void AssertColor(Color expected, Color actual)
	{
		Assert.Equal(expected.r, actual.r, 0.001f);
		Assert.Equal(expected.g, actual.g, 0.001f);
		Assert.Equal(expected.b, actual.b, 0.001f);
	}
}
