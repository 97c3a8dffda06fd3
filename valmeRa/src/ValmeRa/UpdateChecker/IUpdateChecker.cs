/*
 * Declares asynchronous update checks: pending ids grouped by Type for an account, or a boolean
 * for one form.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using CSharpFunctionalExtensions;
using PSWCF27;

namespace valmeRa.UpdateChecker
{
    public interface IUpdateChecker
    {
        Task<Result<Dictionary<Type, IEnumerable<int>>>> CheckAllUpdates(Account account);
        Task<Result<bool>> CheckFormForUpdatesAsync(Account account, int formId);
    }
}
