/*
 * Declares how the host and a browser talk: every call returns a BrowserResult, or a plain bool
 * where only success is reported. IBrowser picks an element in one of two ways: by the name under
 * which an earlier FindControl saved it, or by a full search (selector, filters, index, parent and
 * iframe options). That is why most of its element operations come as pairs of overloads.
 * IBrowserNew drops names, filters and parents and searches only by selector, index, isXPath and
 * searchAllIframe. IDriverBrowser answers navigation, cookie, script, page and upload calls itself
 * and exposes an IBrowserNew for everything else.
 */
using BrowserController.Models;
using BrowserLocalApi.Models;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace BrowserController.Models
{
    /// <summary>The answer of every browser call: Data holds what the call reads.</summary>
    public class BrowserResult
    {
        /// <summary>
        /// Success and Error report how the call went. Data is typed object because different calls
        /// put different kinds of values in it, so a caller must know which type a given call
        /// stores before casting.
        /// </summary>
        public bool Success { get; set; }
        public string Error { get; set; }
        public object Data { get; set; }
    }

    /// <summary>A condition an element must meet: its attribute compared with value; matchIndex picks among several.</summary>
    public class FilterConditionInfo
    {
        /// <summary>
        /// These four properties have the same names and types as the API's
        /// ElementFilterConditionInfo, so a request's filters can be copied across property by
        /// property.
        /// </summary>
        public string attribute { get; set; }
        public matchtype matchType { get; set; }
        public string value { get; set; }
        public int matchIndex { get; set; }
    }
}

namespace BrowserController
{
    /// <summary>
    /// A browser driven through its window: elements are found once and kept under a saved name, or searched with
    /// filters, an index, a saved parent and an iframe selector. The host hands it in through FuncFindBrowser.
    /// </summary>
    public interface IBrowser
    {
        /// <summary>
        /// newTab chooses between the current tab and a new one, and timeoutSec is in seconds.
        /// </summary>
        BrowserResult LoadUrl(string url, bool newTab, int timeoutSec);
        /// <summary>
        /// The tab calls pick a tab by URL or by being the last one opened, and activate decides
        /// whether that tab is also brought to the front.
        /// </summary>
        BrowserResult ResetTabUrls(string[] urls);
        BrowserResult SetLastCurrentTab(bool activate);
        BrowserResult SetCurrentTab(string url, bool activate);
        BrowserResult CloseLastOpenTab(bool activate);
        BrowserResult CloseTab(string url, bool closeOthers, bool activate);
        BrowserResult CloseEmptyTabs();
        BrowserResult SetCookie(string cookie);
        /// <summary>
        /// GetCookie is scoped to one URL, GetAllCookie takes no URL, and SetCookie takes the
        /// cookie as a single string.
        /// </summary>
        BrowserResult GetCookie(string url);
        BrowserResult GetAllCookie();
        BrowserResult ClearCookies();
        BrowserResult GetLocalStorage(string key);
        BrowserResult SetLocalStorage(string key, string value);
        /// <summary>
        /// GetChromeWindowImage captures the whole window, while GetImage captures one element
        /// found with the same search arguments as FindControl; both write to filePath in the given
        /// format.
        /// </summary>
        BrowserResult GetChromeWindowImage(string filePath, ImageFormat format);
        BrowserResult GetImage(string selector, string filePath, ImageFormat format, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        /// <summary>
        /// With inIframe, the script runs in the iframe matched by selectorForIframe instead of the
        /// top page.
        /// </summary>
        BrowserResult ExecuteJs(string js, bool inIframe, string selectorForIframe);
        /// <summary>
        /// Saves what it finds under saveElementName. The name-based overloads below, and the
        /// parent argument of later searches, refer to that name. selector is read as XPath when
        /// isXPath is true.
        /// </summary>
        BrowserResult FindControl(string saveElementName, string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        /// <summary>
        /// Takes FindControl's search arguments plus loop and sleepSec, which bound how long the
        /// call keeps looking for the element.
        /// </summary>
        BrowserResult PageLoadWait(string saveElementName, string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath, int loop, int sleepSec);
        BrowserResult GetPageHtml(bool inIframe);
        BrowserResult GetPageTitle(bool inIframe);
        BrowserResult GetPageBodyHtml(bool inIframe);
        BrowserResult GetPageUrl(bool inIframe);
        /// <summary>
        /// Name form: reads property from an element saved by FindControl, with searchAllIframe as
        /// the only search option. The second overload runs a full search instead.
        /// </summary>
        BrowserResult GetOneText(string elementName, string property, bool searchAllIframe);
        BrowserResult GetOneText(string selector, string property, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        /// <summary>
        /// GetSomeText exists only in the search form, with no name-based overload.
        /// </summary>
        BrowserResult GetSomeText(string selector, string property, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult GetTabUrls();
        /// <summary>
        /// SetValue follows the same pair pattern as GetOneText: a saved name or a full search,
        /// then property and the value to write.
        /// </summary>
        BrowserResult SetValue(string elementName, string property, string value, bool searchAllIframe);
        BrowserResult SetValue(string selector, string property, string value, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult UploadFile(string filePath, string windowTitle);
        BrowserResult ActiveBrowser();
        BrowserResult KeywordEmulationSpecialKeys(specialkey key, int sendTimes, int minInterval, int maxInterval);
        BrowserResult KeywordEmulation(string text, int minInterval, int maxInterval);
        /// <summary>
        /// ControlOperate fires the event named by eventName. The Click, DoubleClick, MouseClick,
        /// MouseMove, Touch and Scroll calls after it each come in the same name-or-search pair.
        /// </summary>
        BrowserResult ControlOperate(string elementName, string eventName, bool searchAllIframe);
        BrowserResult ControlOperate(string selector, string eventName, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult ControlClickOperate(string elementName, bool searchAllIframe);
        BrowserResult ControlClickOperate(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult ControlDoubleClickOperate(string elementName, bool searchAllIframe);
        BrowserResult ControlDoubleClickOperate(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        /// <summary>
        /// rightClick defaults to false, so callers that leave it out get a left click. The default
        /// is declared on the interface, so it applies whenever the call is made through an
        /// IBrowser reference.
        /// </summary>
        BrowserResult ControlMouseClickOperate(string elementName, bool searchAllIframe, bool rightClick = false);
        BrowserResult ControlMouseClickOperate(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath, bool rightClick = false);
        BrowserResult ControlMouseDoubleClickOperate(string elementName, bool searchAllIframe);
        BrowserResult ControlMouseDoubleClickOperate(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        /// <summary>
        /// moveTime is the only extra argument of the move calls, and it sits before the search
        /// arguments.
        /// </summary>
        BrowserResult ControlMouseMoveOperate(string elementName, int moveTime, bool searchAllIframe);
        BrowserResult ControlMouseMoveOperate(string selector, int moveTime, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult ControlTouchOperate(string elementName, bool searchAllIframe);
        BrowserResult ControlTouchOperate(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult ControlScrollTop(string elementName, bool searchAllIframe);
        BrowserResult ControlScrollTop(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
        BrowserResult ControlScrollBottom(string elementName, bool searchAllIframe);
        BrowserResult ControlScrollBottom(string selector, List<FilterConditionInfo> filters, int index, string parent, bool searchAllIframe, string selectorForSearchIframe, bool isXPath);
    }

    /// <summary>
    /// A browser driven through its debugging protocol: elements are searched by CSS or XPath and an index, in the
    /// page or (searchAllIframe) in its iframes too. The host hands it in through FuncFindBrowser.
    /// </summary>
    public interface IBrowserNew
    {
        /// <summary>
        /// The navigation, tab, cookie, storage and page calls have the same signatures as in
        /// IBrowser. Only the element calls change shape.
        /// </summary>
        BrowserResult LoadUrl(string url, bool newTab, int timeoutSec);
        BrowserResult ResetTabUrls(string[] urls);
        BrowserResult SetLastCurrentTab(bool activate);
        BrowserResult SetCurrentTab(string url, bool activate);
        BrowserResult CloseLastOpenTab(bool activate);
        BrowserResult CloseTab(string url, bool closeOthers, bool activate);
        BrowserResult CloseEmptyTabs();
        BrowserResult SetCookie(string cookie);
        BrowserResult GetCookie(string url);
        BrowserResult GetAllCookie();
        BrowserResult ClearCookies();
        BrowserResult GetLocalStorage(string key);
        BrowserResult SetLocalStorage(string key, string value);
        BrowserResult GetChromeWindowImage(string filePath, ImageFormat format);
        BrowserResult GetImage(string selector, string filePath, ImageFormat format, int index, bool searchAllIframe, bool isXPath);
        /// <summary>
        /// Unlike IBrowser's ExecuteJs, this one takes no iframe selector, only the inIframe flag.
        /// </summary>
        BrowserResult ExecuteJs(string js, bool inIframe);
        /// <summary>
        /// FindControl and PageLoadWait return a bool and save no element under a name, so every
        /// later element call repeats its own search.
        /// </summary>
        bool FindControl(string selector, int index, bool searchAllIframe, bool isXPath);
        bool PageLoadWait(string selector, int index, bool searchAllIframe, bool isXPath, int loop, int sleepSec);
        BrowserResult GetPageHtml(bool inIframe);
        BrowserResult GetPageTitle(bool inIframe);
        BrowserResult GetPageBodyHtml(bool inIframe);
        BrowserResult GetPageUrl(bool inIframe);
        /// <summary>
        /// Takes the place of IBrowser's GetOneText and reads one property from the match at index.
        /// </summary>
        BrowserResult GetElementAttribute(string selector, string property, int index, bool searchAllIframe, bool isXPath);
        /// <summary>
        /// isXPath comes before searchAllIframe here, the reverse of most calls in this interface,
        /// and there is no index. Both are bool, so swapping them still compiles; passing them by
        /// name avoids that mistake.
        /// </summary>
        BrowserResult GetSomeText(string selector, string property, bool isXPath, bool searchAllIframe);
        BrowserResult GetTabUrls();
        BrowserResult SetValue(string selector, string property, string value, int index, bool searchAllIframe, bool isXPath);
        BrowserResult UploadFile(string filePath, string windowTitle);
        BrowserResult ActiveBrowser();
        /// <summary>
        /// Same as IBrowser's version, plus byProtocol.
        /// </summary>
        BrowserResult KeywordEmulationSpecialKeys(specialkey key, int sendTimes, int minInterval, int maxInterval, bool byProtocol);
        BrowserResult KeywordEmulation(string text, int minInterval, int maxInterval);
        /// <summary>
        /// ElementOperate also puts isXPath before searchAllIframe, as GetSomeText does.
        /// </summary>
        BrowserResult ElementOperate(string selector, string eventName, int index, bool isXPath, bool searchAllIframe);
        BrowserResult ClickElementJs(string selector, int index, bool searchAllIframe, bool isXPath);
        /// <summary>
        /// A single call with clickCount in place of separate click and double-click methods; for
        /// example, 2 asks for two clicks.
        /// </summary>
        BrowserResult MouseClickElement(string selector, int index, int clickCount, bool searchAllIframe, bool isXPath, bool rightClick = false);
        BrowserResult MoveElementJs(string selector, int offsetX, int offsetY, int moveTime, int index, bool searchAllIframe, bool isXPath);
        BrowserResult ElementTouchOperate(string selector, int index, bool searchAllIframe, bool isXPath);
        /// <summary>
        /// ElementScroll takes a container plus position and offset in place of IBrowser's separate
        /// ScrollTop and ScrollBottom calls.
        /// </summary>
        BrowserResult ElementScroll(string selector, string container, int index, int position, int offset, bool searchAllIframe, bool isXPath);
    }

    /// <summary>A WebDriver browser: its own navigation, cookies, page reads and upload, and an IBrowserNew for the rest.</summary>
    public interface IDriverBrowser
    {
        /// <summary>
        /// Every call this interface does not declare itself goes through Browser.
        /// </summary>
        IBrowserNew Browser { get; }
        /// <summary>
        /// LoadUrl and UploadFile return bool here rather than BrowserResult, so they carry no
        /// Error text back.
        /// </summary>
        bool LoadUrl(string url, bool newTab, int timeoutSec);
        BrowserResult GetCookie(string url);
        BrowserResult GetAllCookie();
        BrowserResult ExecuteJs(string js, bool inIframe);
        BrowserResult GetPageHtml(bool inIframe);
        BrowserResult GetPageTitle(bool inIframe);
        BrowserResult GetPageBodyHtml(bool inIframe);
        BrowserResult GetPageUrl(bool inIframe);
        bool UploadFile(string filePath, string windowTitle);
    }
}
