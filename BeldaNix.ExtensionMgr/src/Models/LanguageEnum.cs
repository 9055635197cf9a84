/*
 * Names three language options: EN, CN and KU.
 */
namespace BeldaNix.ExtensionMgr.Models
{
    public enum LanguageEnum
    {
        EN,
        CN,
        KU
    }
}
