using System.ServiceModel;
using ValmeRa.Services.Connected_Services.VelteRioService27;

/// <summary>
/// The service contract with the client's own Close and Abort, so callers can end the proxy they
/// were handed.
/// </summary>
public interface IExtendedPSService : IPSService, ICommunicationObject
{
}
