/*
 * Unlike the asynchronous downloaders, declares synchronous builders of Inspect_Info arrays for
 * forms, catalogs, lists and a generic Base_Entity type, keyed by account and business ids.
 */
using PSWCF27;

namespace valmeRa.Downloader
{
    public interface IInspectInfoGetter
    {
        Inspect_Info[] GetFormInspectInfo(int accountId, int businessId);
        Inspect_Info[] GetCatalogInspectInfo(int accountId, int businessId);
        Inspect_Info[] GetListInspectInfo(int accountId, int businessId);
        Inspect_Info[] GetEntityInspectInfo<T>(int accountId, int businessId) where T : Base_Entity;
    }
}
