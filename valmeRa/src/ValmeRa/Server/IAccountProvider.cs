/*
 * Returns account details as a Maybe, so callers must handle their absence.
 */
using CSharpFunctionalExtensions;

namespace valmeRa.Server
{
    public interface IAccountProvider
    {
        Maybe<AccountDetails> GetAccountDetails();
    }
}
