using System.ServiceModel;

/// <summary>
/// The files contract with the client's own Close and Abort.
/// </summary>
public interface IExtendedPSFiles : IPS27ServiceFiles, ICommunicationObject
{
}
