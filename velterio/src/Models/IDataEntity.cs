/*
 * Contract for entities identified by a settable integer Id.
 */
namespace velterio.Models
{
    public interface IDataEntity
    {
        int Id { get; set; }
    }
}
