/*
 * Fetches lookup data over HTTP and turns it into one result per returned element. GetLookupData
 * calls PerformLookup, which formats the URL, passes it through Network.ServerAddress.Resolve,
 * sends a GET with this gateway's own HttpClient and parses the JSON body. Exceptions, bad status
 * codes and unparseable JSON all come back as a failed Result instead of propagating. The outer
 * Result reports a failed fetch, while the inner list, built by ToLookupResults, reports each
 * element separately.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using Newtonsoft.Json;

namespace valmeRa.Lookup
{
    public class LookupGateway : ILookupGateway
    {
        private HttpClient _client;

        public LookupGateway()
        {
            _client = new HttpClient();
        }

        public async Task<Result<List<Result<LookupResult>>>> GetLookupData(string urlRequest)
        {
            var lookupData = await PerformLookup(urlRequest);
            if (lookupData.IsFailure)
            {
                return Result.Failure<List<Result<LookupResult>>>(lookupData.Error);
            }

            return Result.Success(lookupData.Value.ToLookupResults());
        }

        private async Task<Result<LookupDataOnline>> PerformLookup(string url)
        {
            bool success = true;
            HttpResponseMessage response = null;
            Result<LookupDataOnline>? result = null;
            try
            {
                // Formatting with an empty argument replaces any {0} in the URL with nothing; a
                // malformed format string or URI throws here and is turned into a failure by the
                // catch.
                var uri = new Uri(Network.ServerAddress.Resolve(string.Format(url, string.Empty)));
                response = await _client.GetAsync(uri);
            }
            catch (Exception e)
            {
                success = false;
                result = Result.Failure<LookupDataOnline>("Could not access URI: " + e.Message);
            }
            finally
            {
                // Reached only when GetAsync finished; after an exception the catch has already
                // set the failure.
                if (success && response != null)
                {
                    if (response?.IsSuccessStatusCode == false)
                    {
                        result = Result.Failure<LookupDataOnline>($"Could not access URI: {response?.StatusCode}");
                    }
                    else
                    {
                        var data = await response.Content.ReadAsStringAsync();
                        try
                        {
                            var onlineData = JsonConvert.DeserializeObject<LookupDataOnline>(data);
                            result = Result.Success(onlineData);
                        }
                        catch (JsonException)
                        {
                            // Only the first 50 characters of the body go into the message, or the
                            // whole body if it is shorter.
                            result = Result.Failure<LookupDataOnline>("Could not deserialize data. " +
                                                                      "Data begins with:\n"
                                                                      + data.Substring(0, Math.Min(50, data.Length)));
                        }
                    }

                }
            }

            // Fallback for the case where no branch assigned a result.
            return result ?? Result.Failure<LookupDataOnline>("Generic error");
        }
    }
}
