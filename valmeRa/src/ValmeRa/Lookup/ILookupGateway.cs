using System.Collections.Generic;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using PSWCF27;

namespace valmeRa.Lookup
{
    /// <summary>
    ///     An abstraction to get lookup list data
    /// </summary>
    public interface ILookupGateway
    {
        /// <summary>
        ///     Gets the lookup data, and new record labels based on language the access key belongs to
        ///     As per interface settings
        /// </summary>
        /// <param name="urlRequest">The url request.</param>
        Task<Result<List<Result<LookupResult>>>> GetLookupData(string urlRequest);
    }
}
