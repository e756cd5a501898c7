using System;
using System.IO;
using UnityEngine;
using Xunit;
using GC = Game.GC;

// The tests share the engine and GC.Instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Booted {
	// The game booted as the example boots it, with a fresh data folder and no save.
	public static GC Game() {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid());
		Screen.SetResolution(1920, 1080, true);
		Assert.True(Scenes.RunToStartScreen(s => { }));
		return GC.Instance;
	}

	public static void Frames(int n, float dt = 1f / 60) {
		for (int i = 0; i < n; i++) Host.Step(dt);
	}
}
