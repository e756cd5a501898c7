// Stand-in for the Facebook sign-in service, which cannot be had here: every login answers that
// it failed.
using System;

public static class FBLogin {
	public static void LogIn(Action<bool> onresult) {
		onresult(false);
	}
}
