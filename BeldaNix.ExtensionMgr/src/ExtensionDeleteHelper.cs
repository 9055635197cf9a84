/*
 * Keeps three delegates that the host program registers, one returning a URL string, one taking a
 * string and reporting success, and one returning a string-to-bool dictionary, and exposes
 * internal wrappers that call them. Each setter ignores null, so a registered delegate can be
 * replaced but never cleared. When nothing was registered, the wrappers return null or false
 * instead of throwing.
 */
using BeldaNix.ExtensionMgr.Controls;
using BeldaNix.ExtensionMgr.Models;
using BeldaNix.ExtensionMgr.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BeldaNix.ExtensionMgr
{
    public class ExtensionDeleteHelper
    {
        static Func<string> _funcGetExtensionUrl;

        static Func<string,bool> _funcUpdateExtensionSyncData;

        static Func<Dictionary<string, bool>> _funcReadExtensionSyncData;

        internal static string GetExtensionURL()
        {
            return _funcGetExtensionUrl?.Invoke();
        }

        public static void SetFuncGetExtensionUrl(Func<string> func)
        {
            if (func != null) _funcGetExtensionUrl = func;
        }

        /// <summary>
        /// Returns false both when no delegate is registered and when the delegate itself reports
        /// failure, so a caller cannot tell the two apart.
        /// </summary>
        internal static bool UpdateExtensionSyncData(string exntensions)
        {
            if (_funcUpdateExtensionSyncData != null)
                return _funcUpdateExtensionSyncData.Invoke(exntensions);
            return false;
        }

        public static void SetFuncUpdateExtensionSyncData(Func<string, bool> func)
        {
            if (func != null) _funcUpdateExtensionSyncData = func;
        }

        internal static Dictionary<string, bool> ReadExtensionSyncData()
        {
            if (_funcReadExtensionSyncData != null)
                return _funcReadExtensionSyncData?.Invoke();
            return null;
        }

        public static void SetFuncReadExtensionSyncData(Func<Dictionary<string, bool>> func)
        {
            if (func != null) _funcReadExtensionSyncData = func;
        }

    }
}
