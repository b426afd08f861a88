namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Milestone state. This is the status of a given instance
    /// of a milestone.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary> Milestone not started. </summary>
        NotStarted = 1,
        /// <summary> Milestone not completed. </summary>
        NotCompleted = 2,
        /// <summary> Milestone completed, not claimed. </summary>
        CompletedNotClaimed = 3,
        /// <summary> Milestone completed, claimed
        /// (rewards received)</summary>
        Claimed = 4
    }
}
