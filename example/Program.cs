// The start: boots the game on a 1920x1080 screen and runs it to the start screen.
using System;
using System.IO;
using UnityEngine;
using Game;
using GC = Game.GC;

public static class Program {
	public static int Main() {
		Screen.SetResolution(1920, 1080, true);
		// RunToStartScreen resets the host, builds Boot and steps up to MAXFRAMES frames, printing
		// each state change through Console.WriteLine. It returns false if the start screen never
		// waits for input within those frames.
		if (!Scenes.RunToStartScreen(Console.WriteLine)) {
			Console.WriteLine("the start screen was not reached in " + Scenes.MAXFRAMES + " frames");
			return 1;
		}
		// Everything below is read once the start screen waits for input, so it shows the state at
		// that point.
		GC gc = GC.Instance;
		Console.WriteLine("params: " + gc.NUMCHAPTERS + " chapters of " + gc.LEVELSPERCHAPTER + " levels (NUMLEVELS " + CONSTS.NUMLEVELS + "), " + gc.NUMMAPBGS + " map backgrounds, " + gc.MAPIMGAVAIL.Count + " map images, " + gc.ARTIFACTPRICE.Count + " artifact prices");
		// A save file under docPath/gamedata marks a loaded game rather than one on defaults, so
		// docPath must already be set here.
		bool saved = File.Exists(Path.Combine(fileManager.docPath, "gamedata", "gamesave.xml"));
		Console.WriteLine((saved ? "save loaded" : "no save, defaults") + ": curlevel " + gc.curlevel + ", highestenabledlevel " + gc.highestenabledlevel);
		float db;
		gc.AMixer.GetFloat("musvol", out db);
		Console.WriteLine("volumes: music " + gc.musvolume + " (" + db.ToString("F2") + " dB), ambience " + gc.ambvolume + ", sfx " + gc.sfxvolume);
		Console.WriteLine("camera: rect " + gc.camMain.rect + ", aspect " + gc.camMain.aspect.ToString("F4"));
		// Sounds is a plain dictionary, so this throws if the current music was never played.
		AudioSource music = gc.mus.Sounds[gc.curmusic].source;
		Console.WriteLine("music: " + gc.curmusic + (music.isPlaying ? " playing" : " not playing") + " at volume " + music.volume.ToString("F2"));
		Console.WriteLine("main buttons: alpha " + gc.cvsmgrStartScreen.faderMainButtons.GetColor(0).a);
		Console.WriteLine("goDimGame: " + (gc.goDimGame.activeSelf ? "on" : "off"));
		return 0;
	}
}
