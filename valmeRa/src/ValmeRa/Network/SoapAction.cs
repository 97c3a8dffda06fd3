/*
 * Enumerates SOAP actions, with explicit integer values from zero to four.
 */
namespace valmeRa.Network
{
    public enum SoapAction
    {
        ValidateAccount = 0,
        OpenResultFile = 1,
        FilePost = 2,
        SetResultFile = 3,
        CloseResultFile = 4
    }
}
