using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 7, 8, 9, 10 and 13: share, the top bar, the menu and dialogs, quit and the sample tiles.
public class MenuTests
{
	[Fact]
	public void ShareOpensATweetWithTheLevelReached()
	{
		Game.Launch();
		DalverelGUI.level = 3;
		Game.SetBoard("1 2 1 2|2 1 2 1|1 2 1 2|2 1 2 1");
		Game.Play("left", "wait 2");

		string output = Game.Output(() => Game.Click("styleGameOverShareTwitter"));

		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=I+have+just+reached+level+3+on+", output);
		Assert.Contains("&url=&related=&lang=en", output);
	}

	[Fact]
	public void StoreButtonsOpenTheirPages()
	{
		Game.Launch();

		Assert.Contains("ExternalEval: window.open('https://itunes.apple.com/", Game.Output(() => Game.Click("styleAppStore")));
		Assert.Contains("ExternalEval: window.open('https://play.google.com/store/", Game.Output(() => Game.Click("stylePlayStore")));
	}

	[Fact]
	public void SoundButtonMutesAllFourSoundsAndTurnsThemBackOn()
	{
		Game.Launch();
		DalverelAudioHandler audio = DalverelAudioHandler.Instance;
		float[] Volumes() => new[] { audio.source1, audio.source2, audio.source3, audio.source4 }.Select(s => s.volume).ToArray();

		Game.Click("soundOn");
		Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Volumes());
		Assert.Null(Game.Item("soundOn"));

		Game.Click("soundOff");
		Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Volumes());
		Assert.NotNull(Game.Item("soundOn"));
	}

	[Fact]
	public void MenuContinueGoesBackToTheGame()
	{
		Game.Launch();
		string board = Game.Board();

		Game.Click("MENU");
		Assert.Null(Game.Item("MENU"));
		Game.Play("left");
		Assert.Equal(board, Game.Board());

		Game.Click("CONTINUE");
		Assert.NotNull(Game.Item("MENU"));
		Assert.Equal(DalverelGameModel.State.WaitingForInput, DalverelGameModel.state);
	}

	[Theory]
	[InlineData("TUTORIAL", "Cancel", "Continue")]
	[InlineData("NEW GAME", "No", "Yes")]
	public void MenuTutorialAndNewGameAskFirst(string button, string no, string yes)
	{
		Game.Launch();
		DalverelGUI.level = 3;
		string board = Game.Board();

		Game.Click("MENU");
		Game.Click(button);
		Game.Click(no);

		Assert.Equal(board, Game.Board());
		Assert.NotNull(Game.Item("Level\n3"));
		Assert.Equal(DalverelGameModel.State.WaitingForInput, DalverelGameModel.state);

		Game.Click("MENU");
		Game.Click(button);
		Game.Click(yes);

		Assert.Equal(1, DalverelGUI.level);
		Assert.Equal(button == "TUTORIAL", DalverelGameModel.isInTutorial);
		Assert.Equal(button == "TUTORIAL" ? 0 : 2, Game.Tiles());
	}

	[Fact]
	public void EscapeAsksBeforeQuitting()
	{
		Game.Launch();

		Game.Play("escape");
		Assert.NotNull(Game.Item("\nAre you sure\nyou want to quit?"));
		Game.Click("No");
		Assert.NotNull(Game.Item("MENU"));
		Assert.False(Engine.quit);

		Game.Play("escape");
		Game.Click("Yes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ScreenshotDialogOnlyCloses()
	{
		Game.Launch();
		string board = Game.Board();

		DalverelDialogBox.Instance.setDialog(DalverelDialogBox.Action.Screenshot);
		Engine.Frame();
		Assert.NotNull(Game.Item("\nDo you want to\n save screenshot?"));
		Game.Click("Yes");

		Assert.False(DalverelDialogBox.Instance.isActive);
		Assert.False(Engine.quit);
		Assert.Equal(board, Game.Board());
	}

	[Fact]
	public void SampleTilesShowEachPowerBesideTheBoard()
	{
		Game.Launch();

		Game.Model.createTestTiles();

		TextMesh[] samples = Engine.FindAll<TextMesh>().Where(t => t.transform.position.x < -4f).OrderBy(t => t.transform.position.y).ToArray();
		Assert.Equal(Enumerable.Range(0, 14).Select(i => (1 << i).ToString()), samples.Select(t => t.text));
		Assert.Equal(-4.75f, samples[0].transform.position.y, 3);
		Assert.Equal(-4.75f + 0.7f * 13, samples[13].transform.position.y, 3);
	}
}
