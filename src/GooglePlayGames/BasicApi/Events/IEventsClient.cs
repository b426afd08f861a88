namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Events client. Allows you to retrieve events for your UI and
    /// allows you to record events, increasing the total
    /// for each event.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetch a list of events the current player is tracking.
        /// </summary>
        /// <param name="source">Where to read results from.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Gets an event the player is tracking for the given event Id.
        /// </summary>
        /// <param name="source">Source for reading the event.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event with a given event Id.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
