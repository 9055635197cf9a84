/*
 * The two kinds of language item: text or a font.
 */
namespace Multilingual
{
    public enum LanguageItemType
    {
        Text,
        Font
    }
}
