/// <summary>
/// What the splash form runs on its next showing: the startup first, then the shutdown.
/// </summary>
internal enum SplashStep
{
	/// <summary>
	/// Zero, the default, so a new splash form starts up.
	/// </summary>
	Startup = 0,
	Shutdown = 1
}
