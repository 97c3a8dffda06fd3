using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace velterio.Services.Encryption
{
    /// <summary>
    /// The password hash the server keeps: MD5 of the UTF-8 text as lowercase hex.
    /// </summary>
    public class MD5EncryptionService : IEncryptionService
    {
        public string EncryptString(string inputString)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(inputString ?? ""));
                return string.Concat(hash.Select(x => x.ToString("x2")));
            }
        }
    }
}
