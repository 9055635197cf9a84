/*
 * Names three source kinds: Folder, File and Url.
 */
namespace BeldaNix.ExtensionMgr.Models
{
    internal enum SourceEnum
    {
        Folder,
        File,
        Url
    }
}
