namespace velterio.Services.Encryption
{
    /// <summary>
    /// Interface that defines how we want to encrypt a string.
    /// </summary>
    public interface IEncryptionService
    {
        /// <summary>
        /// Returns the encrypted form of the input as a string.
        /// </summary>
        string EncryptString(string inputString);
    }
}
