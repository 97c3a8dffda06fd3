/*
 * Contract for uploading one file or several files, identified by integer ids, for an account;
 * each call reports its outcome as a Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using sysaVia.Authentication;

namespace velterio.AppServices
{
    public interface IUploadAppService
    {
        Task<Result> SendFileToServer(Account acc, int fileId);
        Task<Result> SendFilesToServer(Account acc, IEnumerable<int> fileIds);
    }
}
