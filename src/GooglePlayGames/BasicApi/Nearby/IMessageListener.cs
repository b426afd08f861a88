#if (UNITY_ANDROID || UNITY_IPHONE)

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Receive payload deliveries and other messages sent from other endpoints
    /// in your connections.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Called when a payload is delivered by a remote endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        /// <param name="data">Full data.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);

        /// <summary>
        /// Called when a remote endpoint has become disconnected when this
        /// endpoint is still connected.
        /// </summary>
        /// <param name="remoteEndpointId">Remote endpoint identifier.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}

#endif // (UNITY_ANDROID || UNITY_IPHONE)
