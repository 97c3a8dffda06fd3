/*
 * Contract for records carrying a business id and an additional-accounts string.
 */
namespace velterio.Models
{
    public interface IHasBusinessId
    {
        int Business_Id { get; set; }
        string Additional_Accounts { get; set; }
    }
}
