/*
 * Immutable credentials for one account on one device, compared by value over all three fields.
 * The constructor rejects a null, empty or whitespace-only username, password or device id,
 * checked in that order, so the first blank field decides the exception message.
 */
using System.Collections.Generic;
using CSharpFunctionalExtensions;
using valmeRa;

namespace valmeRa.Server
{
    public class AccountDetails : ValueObject
    { 
        public string Username { get; }

        public string Password { get; }

        public string DeviceId { get; }

        public AccountDetails(string username, string password, string deviceId)
        {
            if (string.IsNullOrWhiteSpace(username))
            {
                throw new StringNullOrEmptyException("Username cannot be empty");
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                throw new StringNullOrEmptyException("Password cannot be empty");
            }
            if (string.IsNullOrWhiteSpace(deviceId))
            {
                throw new StringNullOrEmptyException("Device Id cannot be empty");
            }
            Username = username;
            Password = password;
            DeviceId = deviceId;
        }

        /// <summary>
        /// Password is part of equality, so the same user and device with different passwords count
        /// as different details.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Username;
            yield return Password;
            yield return DeviceId;
        }
    }
}
