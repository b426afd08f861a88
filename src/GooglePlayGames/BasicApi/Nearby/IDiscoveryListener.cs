#if (UNITY_ANDROID || UNITY_IPHONE)

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Listener that will be invoked to deliver advertising discovery
    /// notifications.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when an advertising endpoint is discovered.
        /// </summary>
        /// <param name="discoveredEndpoint">The endpoint ID and advertisement.
        /// </param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when an advertising endpoint is no longer available to
        /// connect to.
        /// </summary>
        /// <param name="lostEndpointId">Endpoint ID.
        /// </param>
        void OnEndpointLost(string lostEndpointId);
    }
}

#endif // (UNITY_ANDROID || UNITY_IPHONE)
