namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// A Delegate for receiving invitations when out of game and when
    /// getting an invitation from the in-game Invitation ui.
    /// </summary>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation,
        bool shouldAutoAccept);
}
