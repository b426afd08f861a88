namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Status codes for quest claim milestone call.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary> The call succeeded. </summary>
        Success,
        /// <summary>A bad input to the API was provided.</summary>
        BadInput,
        /// <summary>The call completed with an internal error.</summary>
        InternalError,
        /// <summary>
        /// The player attempted to claim a reward against a
        /// milestone, but was not authorized to do so.
        /// </summary>
        NotAuthorized,
        /// <summary>The call timed out.</summary>
        Timeout,
        /// <summary>
        /// The player attempted to claim the rewards of
        /// a milestone they already claimed.
        /// </summary>
        MilestoneAlreadyClaimed,
        /// <summary> The player was authorized to claim the
        /// given milestone id, but the milestone cannot be
        /// claimed at this time.
        /// </summary>
        MilestoneClaimFailed,
    }
}
