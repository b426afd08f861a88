/*
 * Callback type receiving a TurnBasedMatch together with its shouldAutoLaunch flag.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
