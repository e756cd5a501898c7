/*
 * Exercises saved progress and game data: the encrypted save round trip, the level save check,
 * parameters read at boot, chapter arithmetic, achievements and the redirector URL. Most tests
 * start from Booted.Game, which uses a fresh data folder and so finds no save. The parameter test
 * builds its own Boot scene after Host.Reset, so inspector values can be set before the file is
 * read.
 */
using System.IO;
using System.Text;
using UnityEngine;
using I2.Loc;
using Game;
using Xunit;
using GC = Game.GC;

public class ProgressTests {
	[Fact]
	public void SaveAndLoadRoundTripThroughTheEncryptedFile() {
		GC gc = Booted.Game();
		// no save: the defaults
		Assert.Equal(-2, gc.curlevel);
		Assert.Equal(1, gc.highestenabledlevel);
		Assert.Equal(new[] { 0.5f, 0.7f, 1f }, new[] { gc.musvolume, gc.ambvolume, gc.sfxvolume });
		Assert.True(gc.fbartifactbought);

		gc.curlevel = 23;
		gc.lastplayedlevel = 22;
		gc.lastcompletedlevel = 21;
		gc.highestenabledlevel = 24;
		gc.diamondsowned = 5;
		gc.lastwonmouse = 7;
		gc.musvolume = 0.25f;
		gc.ambvolume = 0.5f;
		gc.sfxvolume = 0.75f;
		gc.hintmeter = 0.4f;
		gc.fbartifactbought = false;
		gc.fbartifactshown = true;
		gc.fbalbumrevealed = true;
		bool[][] arrays = { gc.mapimgon, gc.diamondwon, gc.hourglasswon, gc.artifactbought, gc.artifactshown, gc.trophywon, gc.trophyshown, gc.photowon, gc.photoshown, gc.mousewon, gc.solvedwithouthint };
		// Setting only the last entry of each of the eleven per-level arrays lets the load be
		// checked at both ends.
		foreach (bool[] a in arrays) a[a.Length - 1] = true;
		TutorialController.Instance.shown.Add("zoom");
		// Switching to en-US before loading proves that the load brings de-DE back.
		LocalizationManager.CurrentLanguageCode = "de-DE";
		gc.SaveGame();

		byte[] file = File.ReadAllBytes(Path.Combine(fileManager.docPath, "gamedata", "gamesave.xml"));
		// A field name readable as UTF-8 would mean a plain XML file.
		Assert.DoesNotContain("curlevel", Encoding.UTF8.GetString(file));
		LocalizationManager.CurrentLanguageCode = "en-US";
		gc.LoadGame();

		// curchapter was never set; it comes back 3 for level 23, in line with GetChapter(21) = 3
		// below.
		Assert.Equal(new[] { 23, 22, 21, 24, 5, 7, 3 }, new[] { gc.curlevel, gc.lastplayedlevel, gc.lastcompletedlevel, gc.highestenabledlevel, gc.diamondsowned, gc.lastwonmouse, gc.curchapter });
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 0.4f }, new[] { gc.musvolume, gc.ambvolume, gc.sfxvolume, gc.hintmeter });
		Assert.Equal(new[] { false, true, true }, new[] { gc.fbartifactbought, gc.fbartifactshown, gc.fbalbumrevealed });
		bool[][] loaded = { gc.mapimgon, gc.diamondwon, gc.hourglasswon, gc.artifactbought, gc.artifactshown, gc.trophywon, gc.trophyshown, gc.photowon, gc.photoshown, gc.mousewon, gc.solvedwithouthint };
		foreach (bool[] a in loaded) {
			Assert.True(a[a.Length - 1]);
			Assert.False(a[0]);
		}
		Assert.Contains("zoom", TutorialController.Instance.shown);
		Assert.Equal("de-DE", LocalizationManager.CurrentLanguageCode);
	}

	[Fact]
	public void CheckLevelStateReadsTheFirstLevelDataOfThePlainLevelSave() {
		GC gc = Booted.Game();
		gc.curlevel = 12;
		// Neither a missing levelsave nor one without LevelData counts.
		Assert.False(gc.CheckLevelState());
		fileManager.createXMLFile(fileManager.docPath, "gamedata", "levelsave", "xml", "<level/>", "plaintext");
		Assert.False(gc.CheckLevelState());
		// Only the first LevelData, ID 12, counts, so curlevel 3 fails even though an entry with
		// ID 3 exists.
		fileManager.createXMLFile(fileManager.docPath, "gamedata", "levelsave", "xml", "<level><LevelData ID=\"12\"/><LevelData ID=\"3\"/></level>", "plaintext");
		Assert.True(gc.CheckLevelState());
		gc.curlevel = 3;
		Assert.False(gc.CheckLevelState());
	}

	[Fact]
	public void GameParamsComeFromTheFileAndNumLevelsFromTheCountsRead() {
		Host.Reset();
		Scenes.Register();
		// inspector values that the params file overrides
		Host.RegisterScene("Boot", () => {
			Scenes.Boot();
			GC boot = Object.FindObjectOfType<GC>();
			// These would give 6 levels; the file's 6 chapters and 10 levels per chapter win.
			boot.NUMCHAPTERS = 2;
			boot.LEVELSPERCHAPTER = 3;
		});
		Host.LoadFirstScene("Boot");
		Booted.Frames(3);
		GC gc = GC.Instance;
		// NUMLEVELS = 6 × 10 = 60, and mousewon holds one entry more, 61.
		Assert.Equal(new[] { 6, 10, 9, 60 }, new[] { gc.NUMCHAPTERS, gc.LEVELSPERCHAPTER, gc.NUMMAPBGS, CONSTS.NUMLEVELS });
		Assert.Equal(9, gc.MAPIMGAVAIL.Count);
		Assert.Equal(57, gc.MAPIMGAVAIL[8]);
		Assert.Equal(12, gc.ARTIFACTPRICE.Count);
		Assert.Equal(61, gc.mousewon.Length);
	}

	[Fact]
	public void ChaptersAndLevelsInChapter() {
		GC gc = Booted.Game();
		// Chapters hold 10 levels numbered from 1: level 10 is the tenth of chapter 1 and 11 the
		// first of chapter 2, while level 0 maps to chapter 0.
		Assert.Equal(new[] { 0, 1, 2, 2, 3 }, new[] { gc.GetChapter(0), gc.GetChapter(10), gc.GetChapter(11), gc.GetChapter(20), gc.GetChapter(21) });
		Assert.Equal(new[] { 0, 10, 1, 10, 1 }, new[] { gc.GetLevelInChapter(0), gc.GetLevelInChapter(10), gc.GetLevelInChapter(11), gc.GetLevelInChapter(20), gc.GetLevelInChapter(21) });
	}

	[Fact]
	public void AnAchievementUnlocksOnceWithOneChime() {
		GC gc = Booted.Game();
		gc.UnlockAchievement(TROPHIES.TR_CHAPTER2);
		Assert.True(gc.trophywon[2]);
		Assert.True(gc.sfx.Sounds[SND.SFX_CHIME].source.isPlaying);
		gc.sfx.Stop(SND.SFX_CHIME);
		// With the chime stopped, the missing entry shows the repeat unlock started no chime.
		gc.UnlockAchievement(TROPHIES.TR_CHAPTER2);
		Assert.False(gc.sfx.Sounds.ContainsKey(SND.SFX_CHIME));
	}

	[Fact]
	public void TheMoreGamesUrlHoldsEveryParam() {
		// a game saved in Japanese, started again
		Booted.Game();
		// The saved language comes back after a fresh boot, and the URL carries ja-JP for the
		// saved ja.
		LocalizationManager.CurrentLanguageCode = "ja";
		GC.Instance.SaveGame();
		Assert.True(Scenes.RunToStartScreen(s => { }));
		GC gc = GC.Instance;
		gc.MSParams["action"] = "moregames";
		string url = gc.BuildRedirectorURL();
		// The order is fixed, with the action key written as ac.
		Assert.Equal("http://studio.example/redirect?ac=moregames&game=" + Application.identifier + "&lang=ja-JP&partner=amazon&pf=LinuxPlayer&udid=" + SystemInfo.deviceUniqueIdentifier + "&version=" + Application.version, url);
		// A subject goes right after game; MSSubjects[1] is hm3.
		gc.MSParams["subject"] = gc.MSSubjects[1];
		Assert.Contains("&game=" + Application.identifier + "&subject=hm3&lang=", gc.BuildRedirectorURL());
	}
}
