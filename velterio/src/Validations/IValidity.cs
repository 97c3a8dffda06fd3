namespace velterio.Validations
{
    /// <summary>
    /// Interface that defines how we want to check a bool for validity.
    /// </summary>
    public interface IValidity
    {
        /// <summary>
        /// Settable so the validity result can be stored on the object.
        /// </summary>
        bool IsValid { get; set; }
    }
}
