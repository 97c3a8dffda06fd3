/*
 * Declares generic asynchronous downloads for an account, with the type parameter constrained to
 * Base_Entity or Base_Entity_Group. Each kind has one method returning the items and one returning
 * pending update ids, all wrapped in Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface IEntityDownloader
    {
        Task<Result<IEnumerable<T>>> GetNewEntitiesIfNeededAsync<T>(Account account) where T : Base_Entity;
        Task<Result<IEnumerable<T>>> GetNewEntityGroupsIfNeededAsync<T>(Account account) where T : Base_Entity_Group;
        Task<Result<IEnumerable<int>>> GetPendingEntityUpdatesAsync<T>(Account account) where T : Base_Entity;
        Task<Result<IEnumerable<int>>> GetPendingEntityGroupUpdatesAsync<T>(Account account) where T : Base_Entity_Group;
    }
}
