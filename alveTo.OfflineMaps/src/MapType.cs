namespace alveTo.OfflineMaps
{
    /// <summary>
    /// Stored as its int value with each saved map, so the numbers must not change.
    /// </summary>
    public enum MapType
    {
        Street = 0,
        Satellite = 1,
        Hybrid = 2
    }
}
