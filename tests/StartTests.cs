using UnityEngine;
using Game;
using Xunit;
using GC = Game.GC;

public class StartTests {
	[Fact]
	public void BootsToTheStartScreen() {
		GC gc = Booted.Game();
		Assert.Equal(GS.GS_MENU, gc.gs);
		Assert.Equal(SS.SS_STARTSCREEN, gc.ss);
		Assert.Equal("StartScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// params, then the defaults of a game with no save
		Assert.Equal(60, CONSTS.NUMLEVELS);
		Assert.Equal(9, gc.MAPIMGAVAIL.Count);
		Assert.Equal(-2, gc.curlevel);
		float db;
		Assert.True(gc.AMixer.GetFloat("musvol", out db));
		Assert.Equal(-6.02f, db, 0.01f);
		Assert.Equal(1.7778f, gc.camMain.aspect, 0.001f);
		Assert.Equal(1f, gc.camMain.rect.width);
		// what the StartScreen load kept: the music, the main menu, GC's camera
		AudioSource music = gc.mus.Sounds[SND.MUS_MAINMENU].source;
		Assert.True(music.isPlaying);
		Assert.True(music.volume > 0);
		Assert.True(gc.cvsmgrMainMenu.goStartScreenButtons.activeInHierarchy);
		Assert.Equal(1f, gc.cvsmgrStartScreen.faderMainButtons.GetColor(1).a);
		Assert.False(gc.goDimGame.activeSelf);
		Assert.Null(GameObject.Find("Purchaser"));
	}
}
