using velterio.Validations;

namespace velterio.Validation
{
    /// <summary>Passes a value that is not null and, as text, not empty or white space.</summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value != null && !string.IsNullOrWhiteSpace(value.ToString());
        }
    }
}
