/*
 * Declares uploading one Result_File for an account, with the outcome reported as a Result.
 */
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using PSWCF27;

namespace valmeRa.Upload
{
    public interface IUploadGateway
    {
        Task<Result> UploadFile(Account acc, Result_File r);
    }
}
