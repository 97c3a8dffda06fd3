namespace velterio.Validations
{
    /// <summary>
    /// Interface that defines how we want to create a validation rule.
    /// </summary>
    /// <typeparam name="T">Type for the generic validation rule interface.</typeparam>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        /// <summary>
        /// Returns true when the value passes; ValidationMessage describes a failure.
        /// </summary>
        bool Check(T value);
    }
}
