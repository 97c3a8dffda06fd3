using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using velterio.Validations;

namespace velterio.Validation
{
    /// <summary>
    /// A value bound from an entry, with the rules it must pass. Validate checks them all and
    /// keeps the messages of those that fail.
    /// </summary>
    public class ValidatableObject<T> : BindableBase, IValidity
    {
        private T _value;
        private bool _isValid = true;
        private List<string> _errors = new List<string>();

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        public List<string> Errors
        {
            get => _errors;
            private set => SetProperty(ref _errors, value);
        }

        public bool Validate()
        {
            Errors = Validations.Where(rule => !rule.Check(Value)).Select(rule => rule.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
