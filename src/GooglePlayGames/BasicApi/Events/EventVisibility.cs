namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility determines if the event will be shown in the list
    /// of events by default.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Values start at 1, so default(EventVisibility) is 0 and matches neither member.
        /// </summary>
        Hidden = 1,
        Revealed = 2,
    }
}
