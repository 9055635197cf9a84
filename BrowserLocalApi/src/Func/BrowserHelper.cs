/*
 * Turns local API requests into browser automation calls and wraps each outcome in an ApiResult.
 * Most public methods follow the same path. A null parameter object is rejected with
 * ContextHelper._nullParameter, and browserId is resolved through ApiController.FindBrowser.
 * Execute then receives three lambdas, one per controller interface, and runs only the one that
 * matches the type of the found object. The returned BrowserResult sets success, and then either
 * its Data becomes the ApiResult's result or its Error becomes the ApiResult's error.
 * HumanSimulator and the two account-attribute methods skip Execute and call ApiController
 * directly, and only the IBrowser calls receive filter lists converted by ConvertCondition.
 */
using BrowserController;
using BrowserController.Models;
using BrowserLocalApi.Models;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace BrowserLocalApi.Func
{
    /// <summary>
    /// 辅助类
    /// </summary>
    class BrowserHelper
    {
        /// <summary>
        /// Converts the API's element filter list into the controller library's FilterConditionInfo
        /// list, one item at a time, through the single-item overload below. Only the IBrowser
        /// lambdas pass the result on, because the IBrowserNew and IDriverBrowser calls in this
        /// class take no filter argument at all.
        /// </summary>
        private static List<FilterConditionInfo> ConvertCondition(List<ElementFilterConditionInfo> filters)
        {
            // Both a null list and an empty list return null rather than an empty list. A caller
            // that sends "filters": [] therefore reaches the browser call with no filters, exactly
            // as if the field were absent.
            if (filters != null && filters.Count > 0)
            {
                List<FilterConditionInfo> result = new List<FilterConditionInfo>();
                foreach (var item in filters)
                {
                    var filter = ConvertCondition(item);
                    // Null entries are dropped instead of being copied, so the output can be
                    // shorter than the input. For example, three incoming filters where the second
                    // is null produce a list of two, with the original first and third in their
                    // original order.
                    if (filter != null) result.Add(filter);
                }
                return result;
            }
            else return null;
        }
        private static FilterConditionInfo ConvertCondition(ElementFilterConditionInfo filter)
        {
            // Copies attribute, matchType, value and matchIndex field by field into a new object,
            // so later changes to the incoming request object do not reach the converted filter. A
            // null filter maps to null, which the list overload then skips.
            if (filter != null) return new FilterConditionInfo { attribute = filter.attribute, matchType = filter.matchType, value = filter.value, matchIndex = filter.matchIndex };
            else return null;
        }
        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="ibrowserAction"></param>
        /// <param name="ibrowserNewAction"></param>
        /// <param name="idriverBrowserAction"></param>
        /// <returns></returns>
        private static BrowserResult Execute(object browser, Func<IBrowser, BrowserResult> ibrowserAction, Func<IBrowserNew, BrowserResult> ibrowserNewAction, Func<IDriverBrowser, BrowserResult> idriverBrowserAction)
        {
            // Starts as null and stays null if the matching lambda is itself null, because the
            // ?.Invoke calls below skip a missing delegate. Every caller in this class passes all
            // three lambdas, so the only null results come from lambdas that return null
            // themselves, as ScrapeSpecialText and ElementOperate can.
            BrowserResult result = null;
            if (browser != null)
            {
                // The type tests run in a fixed order: IBrowser, then IBrowserNew, then
                // IDriverBrowser. If one object implemented more than one of these interfaces,
                // only the first match would run, so reordering these branches changes which call
                // a request reaches.
                if (browser is IBrowser iBrowser)
                {
                    result = ibrowserAction?.Invoke(iBrowser);
                }
                else if (browser is IBrowserNew iBrowserNew)
                {
                    result = ibrowserNewAction?.Invoke(iBrowserNew);
                }
                else if (browser is IDriverBrowser driverBrowser)
                {
                    result = idriverBrowserAction?.Invoke(driverBrowser);
                }
                else
                {
                    // The object ApiController.FindBrowser returned matched none of the three
                    // interfaces. The request fails with the _incorrectBrowser error and no
                    // browser call is made.
                    result = new BrowserResult { Error = ContextHelper._incorrectBrowser };
                }
            }
            else
            {
                // Reached only if a lookup reports success but hands back a null object. The
                // caller then gets the _browserIsNull error instead of a NullReferenceException
                // inside a lambda.
                result = new BrowserResult { Error = ContextHelper._browserIsNull };
            }
            return result;
        }
        /// <summary>
        /// 访问指定网址
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ApiResult LoadUrl(Param_Browser_LoadUrl param)
        {
            ApiResult result = new ApiResult();
            if (param != null)
            {
                // FindBrowser reports success through its bool return value and hands back the
                // browser object, or an error text, through out parameters. On failure that text
                // is copied straight into the ApiResult and Execute never runs.
                if (ApiController.FindBrowser(param.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // The IBrowser and IBrowserNew calls return a BrowserResult directly, so
                        // any Error text they set reaches the client unchanged.
                        return b1.LoadUrl(param.url, param.newTab, param.timeout);
                    }, (b2) =>
                    {
                        return b2.LoadUrl(param.url, param.newTab, param.timeout);
                    }, (b3) =>
                    {
                        // The IDriverBrowser overload returns a bool, which is wrapped in a new
                        // BrowserResult that sets only Success. A failure on this path therefore
                        // carries no Error text set here.
                        return new BrowserResult { Success = b3.LoadUrl(param.url, param.newTab, param.timeout) };
                    });
                    // success is copied first, so it is set whether or not the call worked.
                    // LoadUrl returns no data, so the success branch below has nothing to fill in
                    // and only a failure adds anything, namely the error text.
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {

                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 初始化所有标签页的链接为指定值
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ApiResult ResetTabUrls(Param_Browser_ResetTabUrls param)
        {
            ApiResult result = new ApiResult();
            if (param != null)
            {
                if (ApiController.FindBrowser(param.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // All three browser kinds receive the same urls list unchanged.
                        // IDriverBrowser reaches ResetTabUrls through its Browser member rather
                        // than through a method of its own.
                        return b1.ResetTabUrls(param.urls);
                    }, (b2) =>
                    {
                        return b2.ResetTabUrls(param.urls);
                    }, (b3) =>
                    {
                        return b3.Browser.ResetTabUrls(param.urls);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 切换标签页
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SwitchTab(Param_Browser_SwitchTab info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // When lastTab is true, url is ignored and the most recent tab is
                        // selected. Otherwise url names the tab to switch to. Every browser kind
                        // gets the same literal false as the final argument.
                        return info.lastTab ? b1.SetLastCurrentTab(false) : b1.SetCurrentTab(info.url, false);
                    }, (b2) =>
                    {
                        return info.lastTab ? b2.SetLastCurrentTab(false) : b2.SetCurrentTab(info.url, false);
                    }, (b3) =>
                    {
                        return info.lastTab ? b3.Browser.SetLastCurrentTab(false) : b3.Browser.SetCurrentTab(info.url, false);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 关闭标签页
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult CloseTab(Param_Browser_CloseTab info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // closeLastTab takes precedence: when it is true, url and closeOthers are
                        // not used. When it is false, url and closeOthers together decide what
                        // CloseTab closes.
                        return info.closeLastTab ? b1.CloseLastOpenTab(false) : b1.CloseTab(info.url, info.closeOthers, false);
                    }, (b2) =>
                    {
                        return info.closeLastTab ? b2.CloseLastOpenTab(false) : b2.CloseTab(info.url, info.closeOthers, false);
                    }, (b3) =>
                    {
                        return info.closeLastTab ? b3.Browser.CloseLastOpenTab(false) : b3.Browser.CloseTab(info.url, info.closeOthers, false);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 关闭空白标签页
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult CloseEmptyTabs(Param_Browser_CloseEmptyTabs info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Needs no input beyond the browser itself. The parameter object only
                        // carries browserId for the lookup.
                        return b1.CloseEmptyTabs();
                    }, (b2) =>
                    {
                        return b2.CloseEmptyTabs();
                    }, (b3) =>
                    {
                        return b3.Browser.CloseEmptyTabs();
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 设置浏览器访问的cookie
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SetCookie(Param_Browser_SetCookie info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // The cookie object is forwarded unchanged to every browser kind. Any
                        // parsing or validation of it happens inside the controller library.
                        return b1.SetCookie(info.cookie);
                    }, (b2) =>
                    {
                        return b2.SetCookie(info.cookie);
                    }, (b3) =>
                    {
                        return b3.Browser.SetCookie(info.cookie);
                    });
                    result.success = ibResult.Success;
                    // Written in a shorter form than the other command methods but behaves the
                    // same way: success is always copied from the result, and error is set only on
                    // failure.
                    if (!ibResult.Success) result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 查询指定链接已经访问过的cookie
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult GetCookie(Param_Browser_GetCookie info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        return b1.GetCookie(info.url);
                    }, (b2) =>
                    {
                        return b2.GetCookie(info.url);
                    }, (b3) =>
                    {
                        // Unlike most commands, the IDriverBrowser path calls GetCookie on the
                        // driver itself rather than on its Browser member. Which implementation
                        // answers therefore depends on the kind of browser found.
                        return b3.GetCookie(info.url);
                    });
                    result.success = ibResult.Success;

                    // Data is passed through as-is, without conversion, so the shape of the cookie
                    // data the client sees is whatever the browser call put into Data.
                    if (ibResult.Success) result.result = ibResult.Data;
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 查询所有链接对应的cookie
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult GetAllCookies(Param_Browser_GetAllCookies info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        return b1.GetAllCookie();
                    }, (b2) =>
                    {
                        return b2.GetAllCookie();
                    }, (b3) =>
                    {
                        // Like GetCookie, this calls the driver's own GetAllCookie. The result
                        // holds cookies for every link rather than for a single url.
                        return b3.GetAllCookie();
                    });
                    result.success = ibResult.Success;

                    if (ibResult.Success) result.result = ibResult.Data;
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 清空cookie
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ClearCookies(Param_Browser_ClearCookies info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        return b1.ClearCookies();
                    }, (b2) =>
                    {
                        return b2.ClearCookies();
                    }, (b3) =>
                    {
                        // Takes no input, and clears through the Browser member for driver-backed
                        // browsers.
                        return b3.Browser.ClearCookies();
                    });
                    result.success = ibResult.Success;
                    if (!ibResult.Success) result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 返回指定key的localstorage
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult GetStorage(Param_Browser_GetStorage info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Key is forwarded unchanged to each browser kind's GetLocalStorage. On
                        // success the value comes back in Data and is returned as the result.
                        return b1.GetLocalStorage(info.Key);
                    }, (b2) =>
                    {
                        return b2.GetLocalStorage(info.Key);
                    }, (b3) =>
                    {
                        return b3.Browser.GetLocalStorage(info.Key);
                    });
                    result.success = ibResult.Success;
                    // The stored value is returned as-is in result. On failure result is left
                    // unset and only error is filled.
                    if (ibResult.Success) result.result = ibResult.Data;
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 设置指定key的localstorage
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SetStorage(Param_Browser_SetStorage info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Sends both Key and Value. Nothing is returned on success, so only
                        // success and, on failure, error reach the client.
                        return b1.SetLocalStorage(info.Key, info.Value);
                    }, (b2) =>
                    {
                        return b2.SetLocalStorage(info.Key, info.Value);
                    }, (b3) =>
                    {
                        return b3.Browser.SetLocalStorage(info.Key, info.Value);
                    });
                    result.success = ibResult.Success;
                    if (!ibResult.Success) result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 窗口截图
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult GetImage(Param_Browser_GetImage info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        BrowserResult bResult;
                        // elementScreenshot chooses between two captures: a capture of the browser
                        // window when it is false, or a capture of one element found by
                        // searchElement when it is true. The output format is fixed to PNG on
                        // every branch.
                        if (!info.elementScreenshot)
                        {
                            bResult = b1.GetChromeWindowImage(info.filePath, ImageFormat.Png);
                        }
                        else
                        {
                            // A missing searchElement is replaced with a default instance written
                            // back onto info, so the field reads below cannot dereference null.
                            // The request object itself is changed as a result.
                            if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                            // Only the IBrowser element capture uses filters, parent and
                            // selectorForSearchIframe. The other two browser kinds search with
                            // selector, index, searchAllIframe and isXPath alone.
                            bResult = b1.GetImage(info.searchElement.selector, info.filePath, ImageFormat.Png, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                        }
                        return bResult;
                    }, (b2) =>
                    {
                        BrowserResult bResult;
                        if (!info.elementScreenshot)
                        {
                            bResult = b2.GetChromeWindowImage(info.filePath, ImageFormat.Png);
                        }
                        else
                        {
                            if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                            // Same capture as the IBrowser branch, but without filters, parent or
                            // iframe selector. Those request fields are silently ignored for this
                            // browser kind.
                            bResult = b2.GetImage(info.searchElement.selector, info.filePath, ImageFormat.Png, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                        }
                        return bResult;
                    }, (b3) =>
                    {
                        BrowserResult bResult;
                        if (!info.elementScreenshot)
                        {
                            bResult = b3.Browser.GetChromeWindowImage(info.filePath, ImageFormat.Png);
                        }
                        else
                        {
                            if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                            bResult = b3.Browser.GetImage(info.searchElement.selector, info.filePath, ImageFormat.Png, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                        }
                        return bResult;
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        // Data is turned into a string before it is returned, unlike the cookie
                        // and text methods, which pass Data through unconverted.
                        result.result = ibResult.Data.ToString();
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 执行JS
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ExecuteJS(Param_Browser_ExecuteJS info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Only IBrowser receives selectorForIframe. The IBrowserNew and driver
                        // paths pass js and inIframe and ignore that field.
                        return b1.ExecuteJs(info.js, info.inIframe, info.selectorForIframe);
                    }, (b2) =>
                    {
                        return b2.ExecuteJs(info.js, info.inIframe);
                    }, (b3) =>
                    {
                        // Like the cookie calls, this goes to the driver's own ExecuteJs rather
                        // than its Browser member.
                        return b3.ExecuteJs(info.js, info.inIframe);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        // The null-conditional keeps a script that returns nothing from throwing.
                        // In that case result is null while success remains true.
                        result.result = ibResult.Data?.ToString();
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 查找元素-根据选择器查找元素
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult FindElement(Param_Browser_FindElement info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    // Defaulted once before Execute, rather than inside each lambda, because all
                    // three lambdas read searchElement unconditionally.
                    if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // saveElementName is passed only on the IBrowser path, together with the
                        // filter and parent settings. The other two kinds do not receive it.
                        return b1.FindControl(info.saveElementName, info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                    }, (b2) =>
                    {
                        // The IBrowserNew and driver overloads return a bool, wrapped into a
                        // BrowserResult that carries neither Data nor Error set here. A found
                        // element therefore returns no data from these paths, and a miss returns
                        // no error text.
                        return new BrowserResult { Success = b2.FindControl(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath) };
                    }, (b3) =>
                    {
                        return new BrowserResult { Success = b3.Browser.FindControl(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath) };
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        // Data from the browser call becomes result. On the wrapped bool paths,
                        // Data is whatever a fresh BrowserResult holds.
                        result.result = ibResult.Data;
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 等待元素加载
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult PageLoadWait(Param_Browser_PageLoadWait info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    // Defaulted before Execute for the same reason as in FindElement: all three
                    // lambdas read searchElement.
                    if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // loop and sleep are handed to every browser kind unchanged. How they
                        // control the repeated checks is decided by the controller library, not by
                        // this class.
                        return b1.PageLoadWait(info.saveElementName, info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath, info.loop, info.sleep);
                    }, (b2) =>
                    {
                        // Only the wait's bool outcome survives on this path. saveElementName,
                        // filters, parent and selectorForSearchIframe are not passed.
                        return new BrowserResult { Success = b2.PageLoadWait(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath, info.loop, info.sleep) };
                    }, (b3) =>
                    {
                        return new BrowserResult { Success = b3.Browser.PageLoadWait(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath, info.loop, info.sleep) };
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 获取各种特殊的文本
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ScrapeSpecialText(Param_Browser_ScrapeSpecialText info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Stays null when specialText matches none of the four cases, because the
                        // switch has no default. Execute then returns that null to the caller.
                        BrowserResult bResult = null;
                        // Chooses between the page HTML, the title, the body HTML and the current
                        // URL. Each call gets the same literal false argument.
                        switch (info.specialText)
                        {
                            case specialtext.Html:
                                bResult = b1.GetPageHtml(false);
                                break;
                            case specialtext.Title:
                                bResult = b1.GetPageTitle(false);
                                break;
                            case specialtext.Body:
                                bResult = b1.GetPageBodyHtml(false);
                                break;
                            case specialtext.Url:
                                bResult = b1.GetPageUrl(false);
                                break;
                        }
                        return bResult;
                    }, (b2) =>
                    {
                        BrowserResult bResult = null;
                        switch (info.specialText)
                        {
                            case specialtext.Html:
                                bResult = b2.GetPageHtml(false);
                                break;
                            case specialtext.Title:
                                bResult = b2.GetPageTitle(false);
                                break;
                            case specialtext.Body:
                                bResult = b2.GetPageBodyHtml(false);
                                break;
                            case specialtext.Url:
                                bResult = b2.GetPageUrl(false);
                                break;
                        }
                        return bResult;
                    }, (b3) =>
                    {
                        BrowserResult bResult = null;
                        switch (info.specialText)
                        {
                            case specialtext.Html:
                                // The driver path calls these page methods on the driver itself
                                // rather than on its Browser member.
                                bResult = b3.GetPageHtml(false);
                                break;
                            case specialtext.Title:
                                bResult = b3.GetPageTitle(false);
                                break;
                            case specialtext.Body:
                                bResult = b3.GetPageBodyHtml(false);
                                break;
                            case specialtext.Url:
                                bResult = b3.GetPageUrl(false);
                                break;
                        }
                        return bResult;
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        // The selected text is returned unconverted in result.
                        result.result = ibResult.Data;
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 获取指定元素的文本
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ScrapeOneText(Param_Browser_ScrapeOneText info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        BrowserResult bResult;
                        // When elementName is non-empty it is passed in place of a selector,
                        // together with property and the top-level searchAllIframe. Otherwise the
                        // element is searched with searchElement and the filter settings.
                        if (!string.IsNullOrEmpty(info.elementName))
                        {
                            bResult = b1.GetOneText(info.elementName, info.property, info.searchAllIframe);
                        }
                        else
                        {
                            if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                            bResult = b1.GetOneText(info.searchElement.selector, info.property, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                        }
                        return bResult;
                    }, (b2) =>
                    {
                        // Only the IBrowser path honours elementName. IBrowserNew and the driver
                        // always search by searchElement and read property through
                        // GetElementAttribute, so a request that sets only elementName reaches
                        // them with a default, empty search.
                        if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                        return b2.GetElementAttribute(info.searchElement.selector, info.property, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                    }, (b3) =>
                    {
                        if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                        return b3.Browser.GetElementAttribute(info.searchElement.selector, info.property, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        result.result = ibResult.Data;
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 获取多个元素的文本集合
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ScrapeSomeText(Param_Browser_ScrapeSomeText info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    // Defaulted before Execute because all three branches read searchElement.
                    if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        return b1.GetSomeText(info.searchElement.selector, info.property, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                    }, (b2) =>
                    {
                        // The IBrowserNew and driver overloads take isXPath before
                        // searchAllIframe, the reverse of the order used by most calls in this
                        // class. Keep this argument order when editing these calls.
                        return b2.GetSomeText(info.searchElement.selector, info.property, info.searchElement.isXPath, info.searchElement.searchAllIframe);
                    }, (b3) =>
                    {
                        return b3.Browser.GetSomeText(info.searchElement.selector, info.property, info.searchElement.isXPath, info.searchElement.searchAllIframe);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        result.result = ibResult.Data;
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 获取所有标签页数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ScrapeAllTabUrl(Param_Browser_ScrapeAllTabUrl info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Returns data for every open tab in Data, which is passed unconverted to
                        // the client.
                        return b1.GetTabUrls();
                    }, (b2) =>
                    {
                        return b2.GetTabUrls();
                    }, (b3) =>
                    {
                        return b3.Browser.GetTabUrls();
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                        result.result = ibResult.Data;
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 设置元素自定义属性/表单元素值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SetValue(Param_Browser_SetValue info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    // Defaulted before Execute even though the IBrowser path can skip it, because
                    // the other two lambdas always read it.
                    if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        BrowserResult bResult;
                        // Same selection rule as ScrapeOneText: a non-empty elementName is used
                        // directly with property, value and the top-level searchAllIframe, and
                        // only on the IBrowser path.
                        if (!string.IsNullOrEmpty(info.elementName))
                        {
                            bResult = b1.SetValue(info.elementName, info.property, info.value, info.searchAllIframe);
                        }
                        else
                        {
                            bResult = b1.SetValue(info.searchElement.selector, info.property, info.value, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                        }
                        return bResult;
                    }, (b2) =>
                    {
                        // IBrowserNew and the driver always locate the element by searchElement
                        // and ignore elementName and the filter settings.
                        return b2.SetValue(info.searchElement.selector, info.property, info.value, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                    }, (b3) =>
                    {
                        return b3.Browser.SetValue(info.searchElement.selector, info.property, info.value, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 上传文件，必须选中浏览器
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult UploadFile(Param_Browser_UploadFile info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Every forward slash is turned into a backslash before the call. For
                        // example, "C:/data/a.txt" becomes "C:\data\a.txt". windowTitle is passed
                        // through unchanged.
                        return b1.UploadFile(info.filePath.Replace("/", "\\"), info.windowTitle);
                    }, (b2) =>
                    {
                        return b2.UploadFile(info.filePath.Replace("/", "\\"), info.windowTitle);
                    }, (b3) =>
                    {
                        // The driver's own UploadFile returns a bool, which is wrapped into a
                        // BrowserResult with no Error text set here.
                        return new BrowserResult { Success = b3.UploadFile(info.filePath.Replace("/", "\\"), info.windowTitle) };
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 将浏览器置顶
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult Active(Param_Browser_Active info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Needs nothing but the browser. Driver-backed browsers are reached
                        // through their Browser member.
                        return b1.ActiveBrowser();
                    }, (b2) =>
                    {
                        return b2.ActiveBrowser();
                    }, (b3) =>
                    {
                        return b3.Browser.ActiveBrowser();
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 键盘模拟(模拟在浏览器打字或者按下按键)
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult KeystrokesEmulation(Param_Browser_KeystrokesEmulation info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // isSpecialKey chooses between sending specialKey sendTimes times and
                        // typing text. minInterval and maxInterval are passed to both calls.
                        if (info.isSpecialKey)
                        {
                            return b1.KeywordEmulationSpecialKeys(info.specialKey, info.sendTimes, info.minInterval, info.maxInterval);
                        }
                        else
                        {
                            // A null text is replaced by an empty string, so a request without
                            // text types nothing rather than passing null into the typing call.
                            return b1.KeywordEmulation(info.text ?? "", info.minInterval, info.maxInterval);
                        }
                    }, (b2) =>
                    {
                        if (info.isSpecialKey)
                        {
                            // IBrowserNew and the driver pass an extra literal true that the
                            // IBrowser call does not take.
                            return b2.KeywordEmulationSpecialKeys(info.specialKey, info.sendTimes, info.minInterval, info.maxInterval, true);
                        }
                        else
                        {
                            return b2.KeywordEmulation(info.text ?? "", info.minInterval, info.maxInterval);
                        }
                    }, (b3) =>
                    {
                        if (info.isSpecialKey)
                        {
                            return b3.Browser.KeywordEmulationSpecialKeys(info.specialKey, info.sendTimes, info.minInterval, info.maxInterval, true);
                        }
                        else
                        {
                            return b3.Browser.KeywordEmulation(info.text ?? "", info.minInterval, info.maxInterval);
                        }
                    });
                    result.success = ibResult.Success;
                    if (ibResult.Success)
                    {
                    }
                    else result.error = ibResult.Error;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 元素操作(点击、双击、触摸、移动、滚动)
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult ElementOperate(Param_Browser_ElementOperate info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                if (ApiController.FindBrowser(info.browserId, out object browser, out string error))
                {
                    BrowserResult ibResult = Execute(browser, (b1) =>
                    {
                        // Stays null when operateType matches no case in the switch below. That
                        // null is what the check after Execute catches.
                        BrowserResult bResult = null;
                        // A non-empty elementName selects the first switch, where each operation
                        // receives only the name and searchAllIframe, plus eventName or moveTime
                        // where needed. The second switch searches with the full searchElement
                        // settings instead.
                        if (!string.IsNullOrEmpty(info.elementName))
                        {
                            switch (info.operateType)
                            {
                                case operate.Event:
                                    bResult = b1.ControlOperate(info.elementName, info.eventName, info.searchAllIframe);
                                    break;
                                case operate.Click:
                                    bResult = b1.ControlClickOperate(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.DoubleClick:
                                    bResult = b1.ControlDoubleClickOperate(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.MouseClick:
                                    bResult = b1.ControlMouseClickOperate(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.MouseRightClick:
                                    // Right click reuses ControlMouseClickOperate with a trailing
                                    // true. That flag is the only difference from the MouseClick
                                    // case.
                                    bResult = b1.ControlMouseClickOperate(info.elementName, info.searchAllIframe, true);
                                    break;
                                case operate.MouseDoubleClick:
                                    bResult = b1.ControlMouseDoubleClickOperate(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.MouseMove:
                                    bResult = b1.ControlMouseMoveOperate(info.elementName, info.moveTime, info.searchAllIframe);
                                    break;
                                case operate.Touch:
                                    bResult = b1.ControlTouchOperate(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.ScrollTop:
                                    bResult = b1.ControlScrollTop(info.elementName, info.searchAllIframe);
                                    break;
                                case operate.ScrollBottom:
                                    bResult = b1.ControlScrollBottom(info.elementName, info.searchAllIframe);
                                    break;
                            }
                        }
                        else
                        {
                            // Defaulted only on this branch of the IBrowser lambda, since the
                            // elementName branch never reads searchElement.
                            if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                            switch (info.operateType)
                            {
                                case operate.Event:
                                    bResult = b1.ControlOperate(info.searchElement.selector, info.eventName, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.Click:
                                    bResult = b1.ControlClickOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.DoubleClick:
                                    bResult = b1.ControlDoubleClickOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.MouseClick:
                                    bResult = b1.ControlMouseClickOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.MouseRightClick:
                                    bResult = b1.ControlMouseClickOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath, true);
                                    break;
                                case operate.MouseDoubleClick:
                                    bResult = b1.ControlMouseDoubleClickOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.MouseMove:
                                    bResult = b1.ControlMouseMoveOperate(info.searchElement.selector, info.moveTime, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.Touch:
                                    bResult = b1.ControlTouchOperate(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.ScrollTop:
                                    bResult = b1.ControlScrollTop(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                                case operate.ScrollBottom:
                                    bResult = b1.ControlScrollBottom(info.searchElement.selector, ConvertCondition(info.searchElement.filters), info.searchElement.index, info.searchElement.parent, info.searchElement.searchAllIframe, info.searchElement.selectorForSearchIframe, info.searchElement.isXPath);
                                    break;
                            }
                        }
                        return bResult;
                    }, (b2) =>
                    {
                        BrowserResult bResult = null;
                        // IBrowserNew ignores elementName entirely and always searches by
                        // searchElement, so the default instance is applied here unconditionally.
                        if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                        switch (info.operateType)
                        {
                            case operate.Event:
                                bResult = b2.ElementOperate(info.searchElement.selector, info.eventName, info.searchElement.index, info.searchElement.isXPath, info.searchElement.searchAllIframe);
                                break;
                            case operate.Click:
                                // Click goes through ClickElementJs, while MouseClick and the
                                // double clicks use MouseClickElement. The two click cases
                                // therefore take different calls on this browser kind.
                                bResult = b2.ClickElementJs(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.DoubleClick:
                                // DoubleClick and MouseDoubleClick produce the identical call,
                                // with a count argument of 2. MouseClick passes 1, and
                                // MouseRightClick passes 1 plus a trailing true.
                                bResult = b2.MouseClickElement(info.searchElement.selector, info.searchElement.index, 2, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseClick:
                                bResult = b2.MouseClickElement(info.searchElement.selector, info.searchElement.index, 1, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseRightClick:
                                bResult = b2.MouseClickElement(info.searchElement.selector, info.searchElement.index, 1, info.searchElement.searchAllIframe, info.searchElement.isXPath, true);
                                break;
                            case operate.MouseDoubleClick:
                                bResult = b2.MouseClickElement(info.searchElement.selector, info.searchElement.index, 2, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseMove:
                                // moveTime sits after the two fixed 5 arguments. The other search
                                // settings follow in the same order as for the click calls.
                                bResult = b2.MoveElementJs(info.searchElement.selector, 5, 5, info.moveTime, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.Touch:
                                bResult = b2.ElementTouchOperate(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.ScrollTop:
                                // ScrollTop and ScrollBottom differ only in the fourth argument, 0
                                // here and 2 for ScrollBottom. Both pass the literal "html" as the
                                // second argument.
                                bResult = b2.ElementScroll(info.searchElement.selector, "html", info.searchElement.index, 0, 0, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.ScrollBottom:
                                bResult = b2.ElementScroll(info.searchElement.selector, "html", info.searchElement.index, 2, 0, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                        }
                        return bResult;
                    }, (b3) =>
                    {
                        BrowserResult bResult = null;
                        if (info.searchElement == null) info.searchElement = new Param_Browser_SearchElement();
                        switch (info.operateType)
                        {
                            case operate.Event:
                                // The driver branch repeats the IBrowserNew mapping case for case,
                                // but every call goes through the driver's Browser member.
                                bResult = b3.Browser.ElementOperate(info.searchElement.selector, info.eventName, info.searchElement.index, info.searchElement.isXPath, info.searchElement.searchAllIframe);
                                break;
                            case operate.Click:
                                bResult = b3.Browser.ClickElementJs(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.DoubleClick:
                                bResult = b3.Browser.MouseClickElement(info.searchElement.selector, info.searchElement.index, 2, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseClick:
                                bResult = b3.Browser.MouseClickElement(info.searchElement.selector, info.searchElement.index, 1, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseRightClick:
                                bResult = b3.Browser.MouseClickElement(info.searchElement.selector, info.searchElement.index, 1, info.searchElement.searchAllIframe, info.searchElement.isXPath, true);
                                break;
                            case operate.MouseDoubleClick:
                                bResult = b3.Browser.MouseClickElement(info.searchElement.selector, info.searchElement.index, 2, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.MouseMove:
                                bResult = b3.Browser.MoveElementJs(info.searchElement.selector, 5, 5, info.moveTime, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.Touch:
                                bResult = b3.Browser.ElementTouchOperate(info.searchElement.selector, info.searchElement.index, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.ScrollTop:
                                bResult = b3.Browser.ElementScroll(info.searchElement.selector, "html", info.searchElement.index, 0, 0, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                            case operate.ScrollBottom:
                                bResult = b3.Browser.ElementScroll(info.searchElement.selector, "html", info.searchElement.index, 2, 0, info.searchElement.searchAllIframe, info.searchElement.isXPath);
                                break;
                        }
                        return bResult;
                    });
                    // Unlike the other methods, this one guards against a null BrowserResult,
                    // which occurs when operateType matches no case in whichever switch ran.
                    if (ibResult == null)
                    {
                        // The unmatched case produces an empty error string and leaves success at
                        // its initial value, because it is never assigned on this path.
                        result.error = "";
                    }
                    else
                    {
                        result.success = ibResult.Success;
                        if (ibResult.Success)
                        {
                        }
                        else result.error = ibResult.Error;
                    }
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 人类模拟器
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult HumanSimulator(Param_Browser_HumanSimulator info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                // Bypasses FindBrowser and Execute entirely. ApiController.HumanSimulator takes
                // browserId, selector and duration, reports success as a bool, and hands back any
                // error text through its out parameter.
                if (ApiController.HumanSimulator(info.browserId, info.selector,info.duration, out string error))
                {
                    result.success = true;
                }
                else result.error = error;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 账号管理-保存账号属性
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SaveAccountAttribute(Param_Browser_SaveAccountAttribute info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                // Calls ApiController without a browser lookup and without checking any return
                // value, so profileId, name and value are not validated here.
                ApiController.SaveAccountAttribute(info.profileId, info.name, info.value);
                // success is set to true unconditionally once the call returns. Only a null
                // parameter object produces an error.
                result.success = true;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
        /// <summary>
        /// 账号管理-批量保存账号属性
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ApiResult SaveAccountAttributes(Param_Browser_SaveAccountAttributes info)
        {
            ApiResult result = new ApiResult();
            if (info != null)
            {
                // The batch form passes the nameValues collection in one call. As with the
                // single-attribute method, success is set to true without checking any outcome.
                ApiController.SaveAccountAttributes(info.profileId, info.nameValues);
                result.success = true;
            }
            else result.error = ContextHelper._nullParameter;
            return result;
        }
    }
}
