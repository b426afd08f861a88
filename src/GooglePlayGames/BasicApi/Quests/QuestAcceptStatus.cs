namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Status codes for quest accepted call.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>The operation succeeded</summary>
        Success,
        /// <summary>A bad input to the API was provided.</summary>
        BadInput,
        /// <summary>The call completed with an internal error.</summary>
        InternalError,
        /// <summary>The player attempted to accept a quest that they are not
        /// authorized to accept because it was not offered to the player.
        /// </summary>
        NotAuthorized,
        /// <summary>The call timed out.</summary>
        Timeout,
        /// <summary>
        /// The player attempted to accept a quest that has been accepted by
        /// another player already and the server will not allow multiple
        /// players to play the same quest instance.
        /// </summary>
        QuestNoLongerAvailable,
        /// <summary>
        /// The player attempted to accept a quest that has not started yet
        /// according to the time parameters set in the quest timing.
        /// </summary>
        QuestNotStarted
    }
}
