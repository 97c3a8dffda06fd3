/*
 * Declares asynchronous validation of a user name, password and device key, yielding an Account
 * inside a Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Threading.Tasks;

namespace valmeRa.AccountService
{
    public interface IAccountService
    {
        Task<Result<Account>> ValidateAccountAsync(string userName, string password, string deviceKey, string settings = null);
    }
}
