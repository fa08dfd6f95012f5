/// <summary>
/// State that lasts while the app runs, shared by the main menu and the levels.
/// </summary>
public static class GameVars
{
	public static bool removeAds;
	public static bool unlockAllLevels;
	public static bool isLoggedIn;
	public static bool closeBtnClicked;
	// Failures since the last fail ad; ingameGUI shows the ad on the third.
	public static int timesFailed;
}
