namespace dalvaNex.LockService
{
    /// <summary>
    /// Groups of databases/tables accessed at the same time
    /// </summary>
    public static class LockType
    {
        // Needed because reading and writing data async in order to upload or show data on the ui
        public static readonly object EntityLock = new object();

        // Needed because might potentially autolock a file at the same time as other reads or write operations
        public static readonly object FileLock = new object();

        // Needed because saving results generates the file name (from the dictionary)
        public static readonly object FormLock = new object();

        // Needed because changing the logged in account might conflict with another method's data
        public static readonly object AccountLock = new object();

        // Needed because downloading maps offline while switching screens may conflict with viewer
        public static readonly object MapLock = new object();

        // A lock for the transaction operator (which would normally do a lock of its own when saving)
        public static readonly object TransactionLock = new object();
    }
}
