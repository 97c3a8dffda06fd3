// The back end's contract namespace, which IOnlineFileRepository imports. Declared here only until
// 010's PSWCF27 files come into the build; delete this file then.
namespace PSWCF27
{
}
