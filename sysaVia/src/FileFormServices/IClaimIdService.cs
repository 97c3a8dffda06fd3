/*
 * Contract for claiming the requested numbers of file, section and answer ids together, returned
 * as one FileIdBag.
 */
namespace sysaVia.FileFormServices
{
    public interface IClaimIdService
    {
        FileIdBag ClaimIdsForFile(int numFileIds, int numSectionIds, int numAnswerIds);
    }
}
