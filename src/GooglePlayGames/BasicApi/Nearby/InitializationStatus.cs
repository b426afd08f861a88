#if (UNITY_ANDROID || UNITY_IPHONE)

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// The result of initializing the nearby connections client.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The initialization attempt succeeded. From here on, advertising
        /// and discovery can be started a.s.a.p. (even while connected - no
        /// need to wait for the connection to be disconnected).
        /// </summary>
        Success,

        /// <summary>
        /// There's a newer version of the plugin available. Please update
        /// to enjoy all the features.
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// An unrecoverable internal error happened - it may help to retry
        /// or kill-and-restart the app.
        /// </summary>
        InternalError,
    }
}

#endif // (UNITY_ANDROID || UNITY_IPHONE)
