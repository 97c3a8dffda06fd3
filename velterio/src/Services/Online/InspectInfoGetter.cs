/*
 * Builds the inventory that the downloader reports to the server for one account. Forms, catalogs,
 * option lists and four entity kinds are each read from their repository as (id, status) pairs.
 * Every method passes those pairs to ToInfo, so all kinds share the same Inspect_Info shape with
 * an empty INFO.
 */
using System.Collections.Generic;
using System.Linq;
using dalvaNex.Entities;
using dalvaNex.Forms;
using PSWCF27;

namespace velterio.Services.Online
{
    /// <summary>
    /// What the device already holds for an account, one Inspect_Info per stored item
    /// (ID the item's id, CODE its status), for the server to compare against.
    /// </summary>
    public class InspectInfoGetter : valmeRa.Downloader.IInspectInfoGetter
    {
        private readonly FormReadRepository _formRepository;
        private readonly EntityReadRepository _entityRepository;

        public InspectInfoGetter(FormReadRepository formRepository, EntityReadRepository entityRepository)
        {
            _formRepository = formRepository;
            _entityRepository = entityRepository;
        }

        public Inspect_Info[] GetFormInspectInfo(int accountId, int businessId)
            => ToInfo(_formRepository.GetAllFormHeadersForAccount(accountId).Select(x => (x.Id, x.Status_Id)));

        public Inspect_Info[] GetCatalogInspectInfo(int accountId, int businessId)
            => ToInfo(_formRepository.GetCatalogsForAccount(accountId).Select(x => (x.Id, x.Status_Id)));

        public Inspect_Info[] GetListInspectInfo(int accountId, int businessId)
            => ToInfo(_entityRepository.GetAllListHeaders(accountId).Select(x => (x.Id, x.Status_Id)));

        /// <summary>
        /// Only Asset, Job, Project and Business map to a repository query, and each query is
        /// passed null as its second argument. Any other Base_Entity type reports an empty array.
        /// </summary>
        public Inspect_Info[] GetEntityInspectInfo<T>(int accountId, int businessId) where T : Base_Entity
        {
            IEnumerable<BaseEntity> entities;
            if (typeof(T) == typeof(Asset)) entities = _entityRepository.GetAssets(accountId, null);
            else if (typeof(T) == typeof(Job)) entities = _entityRepository.GetJobs(accountId, null);
            else if (typeof(T) == typeof(Project)) entities = _entityRepository.GetProjects(accountId, null);
            else if (typeof(T) == typeof(Business)) entities = _entityRepository.GetBusinesses(accountId, null);
            else entities = new BaseEntity[0];
            return ToInfo(entities.Select(x => (x.Id, x.Status_Id)));
        }

        /// <summary>
        /// ToArray runs the query before the method returns, so the repository is read at this
        /// point and not later, when the caller enumerates the result.
        /// </summary>
        private static Inspect_Info[] ToInfo(IEnumerable<(int id, int statusId)> items)
            => items.Select(x => new Inspect_Info { ID = x.id, CODE = x.statusId, INFO = "" }).ToArray();
    }
}
