/*
 * Routes text requests to handlers and connects them to delegates that the host program assigns.
 * The host sets the public Func and Action fields, may call Init to choose the message language,
 * and then passes a group, a function and a JSON string to Execute. Execute checks rights through
 * FuncCheckApiRight, deserializes the JSON into the parameter class for that group and function,
 * and calls a helper that returns an ApiResult. It then sets browserNotFound and serializes the
 * result back to JSON. The internal wrappers give helpers one calling pattern: false plus a
 * ContextHelper message when the delegate is unassigned or the input is empty, true otherwise.
 */
using BrowserLocalApi.Func;
using BrowserLocalApi.Models;
using CommonLibExtend;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrowserLocalApi
{
    /// <summary>
    /// The only state is the delegate fields, which every call shares and which stay null until the
    /// host assigns them. A null delegate makes its wrapper report _methodIsNotRealized instead of
    /// throwing; plugin verification reports _methodIsNotFound instead.
    /// </summary>
    public static class ApiController
    {
        /// <summary>
        /// Receives the group, the function and a flag that is true only when the raw request text
        /// names a pluginid other than 0. Returning false blocks the request before any parsing.
        /// </summary>
        public static Func<string, string, bool, bool> FuncCheckApiRight;
        /// <summary>
        /// Receives a profile id and whether to wait for the window. When waiting, a returned
        /// browser whose browserId is 0 or below counts as a timeout.
        /// </summary>
        public static Func<string, bool, ApiBrowser> FuncStartBrowser;
        /// <summary>
        /// The int it returns is passed straight out as closesuccess by CloseBrowser.
        /// </summary>
        public static Func<List<int>, int> FuncCloseBrowser;
        public static Func<List<string>, List<int>> FuncGetBrowserIdList;
        /// <summary>
        /// GetProfileList always passes 0 as the second argument.
        /// </summary>
        public static Func<int, int, List<ApiProfile>> FuncGetProfileList;
        public static Func<int, object> FuncFindBrowser;
        public static Func<string, string> FuncAuthVerifyPlugin;
        public static Action<int> FuncSetSimulationSpeed;
        public static Action<string, string, string> FuncSaveAccountAttribute;
        public static Action<string, Dictionary<string, string>> FuncSaveAccountAttributes;
        /// <summary>
        /// Receives name, group, proxy, and the os and version enums as ints. It must return text
        /// of the form status|payload: status 1 means the payload is the new profile id, and any
        /// other status means the payload is an error message.
        /// </summary>
        public static Func<string, string, string, int, int, string> FuncCreateProfile;
        /// <summary>
        /// Arguments are browser id, selector and duration, in that order.
        /// </summary>
        public static Action<int, string, int> FuncHumanSimulator;


        /// <summary>
        /// Checks run in a fixed order: the delegate exists, the id is non-empty, a browser object
        /// comes back, and then, only when waitOpen is true, browserId is positive. Example: with
        /// waitOpen true, a returned browser with browserId 0 gives false and _openBrowserTimeout,
        /// while the same browser with waitOpen false succeeds.
        /// </summary>
        internal static bool StartBrowser(string id, bool waitOpen, out ApiBrowser browser, out string error)
        {
            // Outputs are reset first, so every return before the delegate call leaves browser
            // null. On the timeout path the browser object is still handed back alongside the
            // error.
            browser = null;
            error = "";
            if (FuncStartBrowser == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (string.IsNullOrEmpty(id))
            {
                error = ContextHelper._nullParameter;
                return false;
            }
            browser = FuncStartBrowser(id, waitOpen);
            if (browser == null)
            {
                error = ContextHelper._failedToOpenBrowser;
                return false;
            }
            if (waitOpen && browser.browserId <= 0)
            {
                error = ContextHelper._openBrowserTimeout;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts each id without waiting and drops every per-id result. True therefore only means
        /// the delegate exists and the list has at least one entry; ids that fail, including empty
        /// strings, do not change the outcome.
        /// </summary>
        internal static bool StartBrowser(List<string> list, out string error)
        {
            error = "";
            if (FuncStartBrowser == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (list == null || list.Count <= 0)
            {
                error = ContextHelper._nullParameter;
                return false;
            }
            foreach (var id in list)
            {
                StartBrowser(id, false, out var browser, out var err);
            }
            return true;
        }

        /// <summary>
        /// closesuccess is 0 on every failure path and otherwise holds whatever count the host
        /// delegate returns. A null or empty list is rejected before the delegate is called.
        /// </summary>
        internal static bool CloseBrowser(List<int> list, out int closesuccess, out string error)
        {
            closesuccess = 0;
            error = "";
            if (FuncCloseBrowser == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (list == null || list.Count <= 0)
            {
                error = ContextHelper._nullParameter;
                return false;
            }
            closesuccess = FuncCloseBrowser(list);
            return true;
        }

        /// <summary>
        /// idList stays null on failure. On success it is the delegate's result unchanged, so its
        /// length and order depend on the host implementation.
        /// </summary>
        internal static bool GetBrowserIdList(List<string> list, out List<int> idList, out string error)
        {
            idList = null;
            error = "";
            if (FuncGetBrowserIdList == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (list == null || list.Count <= 0)
            {
                error = ContextHelper._nullParameter;
                return false;
            }
            idList = FuncGetBrowserIdList(list);
            return true;
        }

        /// <summary>
        /// type is not validated here, so the only way to get false is a missing delegate.
        /// </summary>
        internal static bool GetProfileList(int type, out List<ApiProfile> profiles, out string error)
        {
            profiles = null;
            error = "";
            if (FuncGetProfileList == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            profiles = FuncGetProfileList(type, 0);
            return true;
        }

        /// <summary>
        /// Converts the enums to their integer values and parses the delegate's reply by splitting
        /// on '|'. Example: "1|abc" sets id to abc and returns true; "0|name exists" leaves id
        /// empty, sets error to "name exists" and returns false.
        /// </summary>
        internal static bool CreateProfile(string name, string group, string proxy, systemOS os, browserVersion version, out string id, out string error)
        {
            // Both outputs start as empty strings, so the one that goes unused is never null.
            id = error = "";
            if (FuncCreateProfile == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            string str = FuncCreateProfile(name, group, proxy, (int)os, (int)version);
            string[] strs = str.Split('|');
            if (strs[0] == "1")
            {
                id = strs[1];
                return true;
            }
            else
            {
                error = strs[1];
            }
            return false;
        }

        /// <summary>
        /// An empty selector or a duration of 0 or less still returns true but never reaches the
        /// delegate, so such a call is a successful no-op.
        /// </summary>
        internal static bool HumanSimulator(int browserId, string selector, int duration, out string error)
        {
            error = "";
            if (FuncHumanSimulator == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (!string.IsNullOrEmpty(selector) && duration > 0)
            {
                FuncHumanSimulator(browserId, selector, duration);
            }
            return true;
        }

        /// <summary>
        /// A browserid of 0 or below is rejected without calling the delegate. It is reported with
        /// _browserIsNotFound, the same text used when the delegate returns null, and Execute later
        /// turns that text into browserNotFound true.
        /// </summary>
        internal static bool FindBrowser(int browserid, out object browser, out string error)
        {
            browser = null;
            error = "";
            if (FuncFindBrowser == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (browserid <= 0)
            {
                error = ContextHelper._browserIsNotFound;
                return false;
            }
            browser = FuncFindBrowser(browserid);
            if (browser == null)
            {
                error = ContextHelper._browserIsNotFound;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the other wrappers, a missing delegate is reported as _methodIsNotFound. Whatever
        /// the delegate returns, null included, becomes result, and any return from the delegate
        /// counts as success.
        /// </summary>
        internal static bool AuthVerifyPlugin(string key, out string result, out string error)
        {
            result = error = "";
            if (FuncAuthVerifyPlugin == null)
            {
                error = ContextHelper._methodIsNotFound;
                return false;
            }
            result = FuncAuthVerifyPlugin?.Invoke(key);
            return true;
        }

        /// <summary>
        /// The third argument comes from a plain text search of the raw JSON, not from parsing it.
        /// Example: {"pluginid":7} gives true, {"pluginid":0} gives false, and data without a
        /// pluginid key gives false.
        /// </summary>
        internal static bool CheckApiRight(string group, string function, string data, out string error)
        {
            error = "";
            if (FuncCheckApiRight == null)
            {
                error = ContextHelper._methodIsNotRealized;
                return false;
            }
            if (!FuncCheckApiRight(group, function, data.Contains("\"pluginid\":") && !data.Contains("\"pluginid\":0")))
            {
                error = ContextHelper._noRightToUse;
                return false;

            }
            return true;
        }

        /// <summary>
        /// Speeds of 0 or less are dropped, and an unassigned delegate is skipped without any
        /// error, so this call reports nothing either way.
        /// </summary>
        internal static void SetSimulationSpeed(int speed)
        {
            if (speed > 0) FuncSetSimulationSpeed?.Invoke(speed);
        }

        /// <summary>
        /// Does nothing when the host has not assigned the delegate, and neither outcome is
        /// reported back.
        /// </summary>
        internal static void SaveAccountAttribute(string profileId, string name, string value)
        {
            FuncSaveAccountAttribute?.Invoke(profileId, name, value);
        }

        internal static void SaveAccountAttributes(string profileId, Dictionary<string, string> nameValues)
        {
            FuncSaveAccountAttributes?.Invoke(profileId, nameValues);
        }

        #region Public

        /// <summary>
        /// Only changes the message texts in ContextHelper, so it should run before Execute; errors
        /// already produced keep their earlier text. EN in any letter case switches to English, and
        /// other values leave the current texts unchanged.
        /// </summary>
        public static void Init(string lan = "EN")
        {
            ContextHelper.SetLanguage(lan);
        }

        /// <summary>
        /// Returns a JSON string in every path shown below. An unknown group or function yields an
        /// ApiResult carrying _methodIsNotFound. Group and function names must match exactly in
        /// upper case, except the VERIFY function, which is upper-cased first.
        /// </summary>
        public static string Execute(string group, string function, string data)
        {
            string error = "";
            // The rights check runs before any deserialization. A refusal is built as a literal
            // JSON string rather than through the serializer.
            if (!CheckApiRight(group, function, data, out error))
            {
                return $"{{\"success\":false,\"result\":null,\"error\":\"{error}\"}}";
            }
            ApiResult apiResult;
            switch (group)
            {
                // PROFILE and ENVIRONMENT are aliases that share one set of handlers.
                case "PROFILE":
                case "ENVIRONMENT":
                    switch (function)
                    {
                        case "LIST":
                            // Only the deserialized object reaches the helper; the error text from
                            // deserialization is not passed on.
                            apiResult = ProfileHelper.List(JsonHelper.JsonDeserializeFromString<Param_Profile_List>(data, out error));
                            break;
                        case "CREATE":
                            apiResult = ProfileHelper.Create(JsonHelper.JsonDeserializeFromString<Param_Profile_Create>(data, out error));
                            break;
                        case "START":
                            apiResult = ProfileHelper.Start(JsonHelper.JsonDeserializeFromString<Param_Profile_Start>(data, out error));
                            break;
                        case "CLOSE":
                            apiResult = ProfileHelper.Close(JsonHelper.JsonDeserializeFromString<Param_Profile_Close>(data, out error));
                            break;
                        default:
                            apiResult = new ApiResult { error = ContextHelper._methodIsNotFound };
                            break;
                    }
                    break;
                case "BROWSER":
                    switch (function)
                    {
                        case "LOADURL":
                            apiResult = BrowserHelper.LoadUrl(JsonHelper.JsonDeserializeFromString<Param_Browser_LoadUrl>(data, out error));
                            break;
                        case "RESETTABURLS":
                            apiResult = BrowserHelper.ResetTabUrls(JsonHelper.JsonDeserializeFromString<Param_Browser_ResetTabUrls>(data, out error));
                            break;
                        case "SWITCHTAB":
                            apiResult = BrowserHelper.SwitchTab(JsonHelper.JsonDeserializeFromString<Param_Browser_SwitchTab>(data, out error));
                            break;
                        case "CLOSETAB":
                            apiResult = BrowserHelper.CloseTab(JsonHelper.JsonDeserializeFromString<Param_Browser_CloseTab>(data, out error));
                            break;
                        case "CLOSEEMPTYTABS":
                            apiResult = BrowserHelper.CloseEmptyTabs(JsonHelper.JsonDeserializeFromString<Param_Browser_CloseEmptyTabs>(data, out error));
                            break;
                        case "SETCOOKIE":
                            apiResult = BrowserHelper.SetCookie(JsonHelper.JsonDeserializeFromString<Param_Browser_SetCookie>(data, out error));
                            break;
                        case "GETCOOKIE":
                            apiResult = BrowserHelper.GetCookie(JsonHelper.JsonDeserializeFromString<Param_Browser_GetCookie>(data, out error));
                            break;
                        case "GETALLCOOKIES":
                            apiResult = BrowserHelper.GetAllCookies(JsonHelper.JsonDeserializeFromString<Param_Browser_GetAllCookies>(data, out error));
                            break;
                        case "CLEARCOOKIES":
                            apiResult = BrowserHelper.ClearCookies(JsonHelper.JsonDeserializeFromString<Param_Browser_ClearCookies>(data, out error));
                            break;
                        case "SETSTORAGE":
                            apiResult = BrowserHelper.SetStorage(JsonHelper.JsonDeserializeFromString<Param_Browser_SetStorage>(data, out error));
                            break;
                        case "GETSTORAGE":
                            apiResult = BrowserHelper.GetStorage(JsonHelper.JsonDeserializeFromString<Param_Browser_GetStorage>(data, out error));
                            break;
                        case "GETIMAGE":
                            apiResult = BrowserHelper.GetImage(JsonHelper.JsonDeserializeFromString<Param_Browser_GetImage>(data, out error));
                            break;
                        case "EXECUTEJS":
                            apiResult = BrowserHelper.ExecuteJS(JsonHelper.JsonDeserializeFromString<Param_Browser_ExecuteJS>(data, out error));
                            break;
                        case "FINDELEMENT":
                            apiResult = BrowserHelper.FindElement(JsonHelper.JsonDeserializeFromString<Param_Browser_FindElement>(data, out error));
                            break;
                        case "PAGELOADWAIT":
                            apiResult = BrowserHelper.PageLoadWait(JsonHelper.JsonDeserializeFromString<Param_Browser_PageLoadWait>(data, out error));
                            break;
                        case "SCRAPESPECIALTEXT":
                            apiResult = BrowserHelper.ScrapeSpecialText(JsonHelper.JsonDeserializeFromString<Param_Browser_ScrapeSpecialText>(data, out error));
                            break;
                        case "SCRAPEONETEXT":
                            apiResult = BrowserHelper.ScrapeOneText(JsonHelper.JsonDeserializeFromString<Param_Browser_ScrapeOneText>(data, out error));
                            break;
                        case "SCRAPESOMETEXT":
                            apiResult = BrowserHelper.ScrapeSomeText(JsonHelper.JsonDeserializeFromString<Param_Browser_ScrapeSomeText>(data, out error));
                            break;
                        case "SCRAPEALLTABURL":
                            apiResult = BrowserHelper.ScrapeAllTabUrl(JsonHelper.JsonDeserializeFromString<Param_Browser_ScrapeAllTabUrl>(data, out error));
                            break;
                        case "SETVALUE":
                            apiResult = BrowserHelper.SetValue(JsonHelper.JsonDeserializeFromString<Param_Browser_SetValue>(data, out error));
                            break;
                        case "KEYSTROKESEMULATION":
                            apiResult = BrowserHelper.KeystrokesEmulation(JsonHelper.JsonDeserializeFromString<Param_Browser_KeystrokesEmulation>(data, out error));
                            break;
                        case "UPLOADFILE":
                            apiResult = BrowserHelper.UploadFile(JsonHelper.JsonDeserializeFromString<Param_Browser_UploadFile>(data.Replace("\\", "/"), out error));
                            break;
                        case "ELEMENTOPERATE":
                            apiResult = BrowserHelper.ElementOperate(JsonHelper.JsonDeserializeFromString<Param_Browser_ElementOperate>(data, out error));
                            break;
                        case "SAVEACCOUNTATTRIBUTE":
                            apiResult = BrowserHelper.SaveAccountAttribute(JsonHelper.JsonDeserializeFromString<Param_Browser_SaveAccountAttribute>(data, out error));
                            break;
                        case "SAVEACCOUNTATTRIBUTES":
                            apiResult = BrowserHelper.SaveAccountAttributes(JsonHelper.JsonDeserializeFromString<Param_Browser_SaveAccountAttributes>(data, out error));
                            break;
                        case "HUMANSIMULATOR":
                            apiResult = BrowserHelper.HumanSimulator(JsonHelper.JsonDeserializeFromString<Param_Browser_HumanSimulator>(data, out error));
                            break;
                        case "ACTIVE":
                            apiResult = BrowserHelper.Active(JsonHelper.JsonDeserializeFromString<Param_Browser_Active>(data, out error));
                            break;
                        default:
                            apiResult = new ApiResult { error = ContextHelper._methodIsNotFound };
                            break;
                    }
                    break;
                case "VERIFY":
                    // Only this group upper-cases the function, so plugin, Plugin and PLUGIN all
                    // match.
                    switch (function.ToUpper())
                    {
                        case "PLUGIN":
                            var verify = JsonHelper.JsonDeserializeFromString<Param_Verify>(data, out error);
                            // A null parse result is answered with _nullParameter before
                            // AuthVerifyPlugin runs. Otherwise a failure copies the wrapper's
                            // error into the result.
                            if (verify == null) apiResult = new ApiResult { error = ContextHelper._nullParameter };
                            else if (AuthVerifyPlugin(verify.key, out string verifyResult, out error)) apiResult = new ApiResult { success = true, result = verifyResult };
                            else apiResult = new ApiResult { error = error };
                            break;
                        default:
                            apiResult = new ApiResult { error = ContextHelper._methodIsNotFound };
                            break;
                    }
                    break;
                case "GLOBALPARAMS":
                    switch (function)
                    {
                        case "SET":
                            apiResult = GlobalParamsHelper.Set(JsonHelper.JsonDeserializeFromString<SetGlobalParams>(data, out error));
                            break;
                        default:
                            apiResult = new ApiResult { error = ContextHelper._methodIsNotFound };
                            break;
                    }
                    break;
                // Unknown groups land here, so apiResult is assigned on every path before it is
                // used below.
                default:
                    apiResult = new ApiResult { error = ContextHelper._methodIsNotFound };
                    break;
            }
            // The flag comes from comparing the error text with the current _browserIsNotFound
            // string. Example: FindBrowser with browserid 0 produces that text, so the serialized
            // result carries browserNotFound true. The match holds only while the helper used the
            // same ContextHelper field under the same language setting.
            apiResult.browserNotFound = apiResult.error == ContextHelper._browserIsNotFound;
            string json;
            // If serialization fails, the serializer's error is concatenated into a hand-built
            // failure JSON whose result is null.
            if (JsonHelper.JsonSerializeToString(apiResult, out json, out error)) return json;
            else return "{\"success\":false,\"result\":null,\"error\":\"" + error + "\"}";

            #endregion
        }
    }

}
