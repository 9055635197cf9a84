/*
 * Declares the adapter contract for a control type: apply translations, list child objects, export
 * translatable items, and give naming details.
 */
using System.Collections.Generic;

namespace Multilingual
{
    public interface IMultilingualControl
    {
        void Change(object control, string baseName);
        object[] Controls(object control, string baseName);
        List<LanguageItem> LanguageItems(object control, string baseName);
        string Name(object control);
        bool ExtendBaseName();
    }
}
