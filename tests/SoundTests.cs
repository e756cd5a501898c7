/*
 * Tests the sound channels gc.mus, gc.amb, gc.aswl and gc.sfx on a booted GC, along with which
 * sounds survive a scene load and how mixer volumes convert to decibels. Each test gets its GC
 * from Booted.Game() and advances time with Booted.Frames, so a fade can be checked part-way
 * through and after it ends. Sounds are inspected through each controller's Sounds map: stopping a
 * channel removes the key, while a finished fade-out or a scene unload leaves the key with a null
 * entry.
 */
using UnityEngine;
using Game;
using Xunit;
using GC = Game.GC;

public class SoundTests {
	/// <summary>
	/// Reads the AudioSource from the controller's entry for snd, so the entry must exist and be
	/// non-null.
	/// </summary>
	static AudioSource Src(SoundController sc, SND snd) {
		return sc.Sounds[snd].source;
	}

	[Fact]
	public void MusicPlaysPausesStopsAndFades() {
		GC gc = Booted.Game();
		gc.MusicStop();
		Assert.Equal(SND.MUS_NONE, gc.curmusic);
		Assert.False(gc.mus.Sounds.ContainsKey(SND.MUS_MAINMENU));

		gc.mus.Volume = 0.8f;
		gc.MusicPlay(SND.MUS_MAINMENU, true);
		AudioSource s = Src(gc.mus, SND.MUS_MAINMENU);
		Assert.True(s.isPlaying && s.loop);
		Assert.Equal(0.8f, s.volume);
		gc.MusicPause(SND.MUS_MAINMENU, true);
		Assert.False(s.isPlaying);
		gc.MusicPause(SND.MUS_MAINMENU, false);
		Assert.True(s.isPlaying);

		gc.MusicFadeOutCurrent(0.2f);
		Assert.Equal(SND.MUS_NONE, gc.curmusic);
		Booted.Frames(6);
		// Six frames into a 0.2 fade starting at 0.8, the test expects the volume to be about
		// halfway down, near 0.4, within 0.02.
		Assert.Equal(0.4f, s.volume, 0.02f);
		Booted.Frames(8);
		Assert.False(s.isPlaying);
		// Once the fade ends, the key stays in Sounds but its entry is null.
		Assert.True(gc.mus.Sounds[SND.MUS_MAINMENU] == null);

		gc.MusicFadeIn(SND.MUS_MAINMENU, false, 0.2f);
		s = Src(gc.mus, SND.MUS_MAINMENU);
		Assert.Equal(0f, s.volume);
		Booted.Frames(14);
		Assert.Equal(0.8f, s.volume);
		Assert.False(s.loop);
	}

	[Fact]
	public void AmbienceAndLoopsFollowTheirCurrentSound() {
		GC gc = Booted.Game();
		gc.AmbPlay(SND.SFX_CHIME, true);
		Assert.Equal(SND.SFX_CHIME, gc.curamb);
		gc.AmbPause(SND.SFX_CHIME, true);
		Assert.False(Src(gc.amb, SND.SFX_CHIME).isPlaying);
		gc.AmbStop();
		Assert.Equal(SND.AMB_NONE, gc.curamb);
		Assert.False(gc.amb.Sounds.ContainsKey(SND.SFX_CHIME));

		gc.PlayAmb(SND.SFX_CHIME, true, 0.5f);
		// Unlike AmbPlay, PlayAmb is expected to leave curamb unchanged and to apply the given
		// volume directly.
		Assert.Equal(SND.AMB_NONE, gc.curamb);
		Assert.Equal(0.5f, Src(gc.amb, SND.SFX_CHIME).volume);
		gc.AmbFadeIn(SND.MUS_MAINMENU, true, 0.1f);
		// With false, the faded sound is expected to sit at volume 0 and keep playing, and the
		// chime started by PlayAmb is left running.
		gc.AmbFadeOutCurrent(0.1f, false);
		Booted.Frames(8);
		Assert.Equal(0f, Src(gc.amb, SND.MUS_MAINMENU).volume);
		Assert.True(Src(gc.amb, SND.MUS_MAINMENU).isPlaying);
		Assert.True(Src(gc.amb, SND.SFX_CHIME).isPlaying);

		gc.AswlFadeIn(SND.SFX_CHIME, true, 0.1f);
		Booted.Frames(8);
		Assert.Equal(1f, Src(gc.aswl, SND.SFX_CHIME).volume);
		gc.AswlPause(SND.SFX_CHIME, true);
		Assert.False(Src(gc.aswl, SND.SFX_CHIME).isPlaying);
		gc.AswlPlay(SND.SFX_CHIME, true);
		gc.AswlStop();
		Assert.Equal(SND.ASWL_NONE, gc.curaswl);
		Assert.False(gc.aswl.Sounds.ContainsKey(SND.SFX_CHIME));
	}

	[Fact]
	public void EffectsPlayStopAndFade() {
		GC gc = Booted.Game();
		gc.SfxPlay(SND.SFX_CHIME, false, 0.6f);
		AudioSource s = Src(gc.sfx, SND.SFX_CHIME);
		Assert.True(s.isPlaying && !s.loop);
		Assert.Equal(0.6f, s.volume);
		gc.SfxStop(SND.SFX_CHIME);
		Assert.False(s.isPlaying);

		gc.SfxFadeIn(SND.SFX_CHIME, true, 0.1f);
		s = Src(gc.sfx, SND.SFX_CHIME);
		Booted.Frames(8);
		Assert.Equal(1f, s.volume);
		gc.SfxFadeOut(SND.SFX_CHIME, 0.1f);
		Booted.Frames(8);
		Assert.False(s.isPlaying);
	}

	[Fact]
	public void OnlyKeptSoundsSurviveASceneLoad() {
		GC gc = Booted.Game();
		Host.RegisterScene("Map", () => new GameObject("MapRoot"));
		gc.MusicPlay(SND.MUS_MAINMENU, true, false);
		gc.SfxPlay(SND.SFX_CHIME);
		gc.AmbPlay(SND.MUS_MAINMENU, true, false);
		// the music paused and handed back to the scene, the ambience paused and kept
		gc.MusicPause(SND.MUS_MAINMENU, true, true, true);
		gc.AmbPause(SND.MUS_MAINMENU, true, true, false);
		gc.LoadScene("Map", false);
		Booted.Frames(4);
		Assert.Equal(GS.GS_MAP, gc.gs);
		// Sounds not kept through the load end with null entries; only the paused ambience keeps
		// its source.
		Assert.True(gc.sfx.Sounds[SND.SFX_CHIME] == null);
		Assert.True(gc.mus.Sounds[SND.MUS_MAINMENU] == null);
		Assert.False(gc.amb.Sounds[SND.MUS_MAINMENU] == null);
	}

	[Fact]
	public void MixerVolumesInDecibels() {
		GC gc = Booted.Game();
		// 20·log10(0.5) ≈ −6.02, and a volume of 0 is clamped to −144 rather than negative
		// infinity.
		Assert.Equal(-6.02f, gc.Vol2dB(0.5f), 0.01f);
		Assert.Equal(-144f, gc.Vol2dB(0));
		Assert.Equal(0.5f, gc.dB2Vol(-6.0206f), 0.001f);
		gc.SetMixerGroupVolume("sfxvol", 0.1f);
		float db;
		gc.AMixer.GetFloat("sfxvol", out db);
		// A volume of 0.1 gives 20·log10(0.1) = −20 dB on the exposed "sfxvol" parameter.
		Assert.Equal(-20f, db, 0.01f);
	}
}
