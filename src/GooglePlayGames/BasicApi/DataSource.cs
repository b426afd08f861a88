namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where to get the data from.
    /// </summary>
    public enum DataSource
    {
        /// <summary> Use the network when needed, or the cache. </summary>
        ReadCacheOrNetwork,
        /// <summary> Force the use of the network. </summary>
        ReadNetworkOnly,
    }
}
