// Part of the BrowserHost stand-in: the host's IBrowserNew, doing the real work through Selenium.WebDriver on
// Debian's headless chromium and chromedriver.
using BrowserController;
using BrowserController.Models;
using BrowserLocalApi.Models;
using Newtonsoft.Json.Linq;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Interactions;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace StandIns
{
    public sealed class SeleniumBrowser : IBrowserNew, IDisposable
    {
        private readonly ChromeDriver driver;
        private readonly string profileFolder = Path.Combine(Path.GetTempPath(), "chromium-" + Guid.NewGuid().ToString("N"));
        private readonly Random random = new Random();

        public string DebugAddress { get; }
        public string WebSocketDebugAddress { get; }

        public SeleniumBrowser()
        {
            var options = new ChromeOptions { BinaryLocation = Environment.GetEnvironmentVariable("CHROMIUM_PATH") ?? "/usr/bin/chromium" };
            options.AddArguments("--headless=new", "--no-sandbox", "--disable-gpu", "--disable-dev-shm-usage", "--no-first-run",
                "--disable-background-networking", "--disable-component-update", "--disable-sync", "--window-size=1024,768", "--user-data-dir=" + profileFolder);
            var service = ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver");
            service.SuppressInitialDiagnosticInformation = true;
            driver = new ChromeDriver(service, options, TimeSpan.FromSeconds(60));
            var chromeOptions = driver.Capabilities.GetCapability("goog:chromeOptions") as IDictionary<string, object>;
            DebugAddress = chromeOptions?["debuggerAddress"]?.ToString() ?? "";
            try
            {
                using (var client = new WebClient())
                    WebSocketDebugAddress = JObject.Parse(client.DownloadString("http://" + DebugAddress + "/json/version"))["webSocketDebuggerUrl"]?.ToString();
            }
            catch (WebException) { WebSocketDebugAddress = ""; }
        }

        public void Dispose()
        {
            try { driver.Quit(); } catch { }
            try { Directory.Delete(profileFolder, true); } catch { }
        }

        private static BrowserResult Ok(object data = null) => new BrowserResult { Success = true, Data = data };

        private static BrowserResult Run(Func<object> action)
        {
            try { return Ok(action()); }
            catch (Exception ex) { return new BrowserResult { Error = ex.Message }; }
        }

        private object Script(string js, params object[] args) => driver.ExecuteScript(js, args);

        /// <summary>The index-th element matching the selector, in the page or, with searchAllIframe, in its iframes;
        /// the driver stays in the frame that holds it.</summary>
        private IWebElement Find(string selector, int index, bool searchAllIframe, bool isXPath)
        {
            By by = isXPath ? By.XPath(selector) : By.CssSelector(selector);
            driver.SwitchTo().DefaultContent();
            var found = driver.FindElements(by);
            if (index < found.Count) return found[index];
            if (searchAllIframe)
            {
                int frames = driver.FindElements(By.TagName("iframe")).Count;
                for (int i = 0; i < frames; i++)
                {
                    driver.SwitchTo().DefaultContent();
                    driver.SwitchTo().Frame(i);
                    found = driver.FindElements(by);
                    if (index < found.Count) return found[index];
                }
                driver.SwitchTo().DefaultContent();
            }
            throw new NoSuchElementException("No element " + selector + " at index " + index);
        }

        /// <summary>Outside an iframe call, back to the page from the frame a search left the driver in.</summary>
        private void Frame(bool inIframe)
        {
            if (!inIframe) driver.SwitchTo().DefaultContent();
        }

        private void ForEachTab(Action<string> action)
        {
            foreach (var handle in driver.WindowHandles.ToList())
            {
                driver.SwitchTo().Window(handle);
                action(handle);
            }
        }

        public BrowserResult LoadUrl(string url, bool newTab, int timeoutSec) => Run(() =>
        {
            if (newTab) driver.SwitchTo().NewWindow(WindowType.Tab);
            driver.Manage().Timeouts().PageLoad = TimeSpan.FromSeconds(timeoutSec > 0 ? timeoutSec : 45);
            driver.Navigate().GoToUrl(url);
            return driver.Url;
        });

        public BrowserResult ResetTabUrls(string[] urls) => Run(() =>
        {
            var handles = driver.WindowHandles.ToList();
            foreach (var handle in handles.Skip(1)) { driver.SwitchTo().Window(handle); driver.Close(); }
            driver.SwitchTo().Window(handles[0]);
            for (int i = 0; i < urls.Length; i++)
            {
                if (i > 0) driver.SwitchTo().NewWindow(WindowType.Tab);
                driver.Navigate().GoToUrl(urls[i]);
            }
            return null;
        });

        public BrowserResult SetLastCurrentTab(bool activate) => Run(() => driver.SwitchTo().Window(driver.WindowHandles.Last()).Url);

        public BrowserResult SetCurrentTab(string url, bool activate) => Run(() =>
        {
            var current = driver.CurrentWindowHandle;
            foreach (var handle in driver.WindowHandles)
                if (driver.SwitchTo().Window(handle).Url.StartsWith(url, StringComparison.OrdinalIgnoreCase)) return driver.Url;
            driver.SwitchTo().Window(current);
            throw new NotFoundException("No tab at " + url);
        });

        public BrowserResult CloseLastOpenTab(bool activate) => Run(() =>
        {
            if (driver.WindowHandles.Count < 2) throw new InvalidOperationException("The last tab stays open");
            driver.SwitchTo().Window(driver.WindowHandles.Last()).Close();
            driver.SwitchTo().Window(driver.WindowHandles.Last());
            return null;
        });

        public BrowserResult CloseTab(string url, bool closeOthers, bool activate) => Run(() =>
        {
            int closed = 0;
            foreach (var handle in driver.WindowHandles.ToList())
            {
                if (driver.WindowHandles.Count < 2) break;
                bool matches = driver.SwitchTo().Window(handle).Url.StartsWith(url ?? "", StringComparison.OrdinalIgnoreCase);
                if (matches != closeOthers) { driver.Close(); closed++; }
            }
            driver.SwitchTo().Window(driver.WindowHandles.Last());
            return closed;
        });

        public BrowserResult CloseEmptyTabs() => Run(() =>
        {
            int closed = 0;
            foreach (var handle in driver.WindowHandles.ToList())
            {
                if (driver.WindowHandles.Count < 2) break;
                var url = driver.SwitchTo().Window(handle).Url;
                if (url == "about:blank" || url.StartsWith("chrome://newtab")) { driver.Close(); closed++; }
            }
            driver.SwitchTo().Window(driver.WindowHandles.Last());
            return closed;
        });

        /// <summary>A cookie string "a=1; b=2" for the current page, or a JSON array of {name, value, domain, path}.</summary>
        public BrowserResult SetCookie(string cookie) => Run(() =>
        {
            if (cookie.TrimStart().StartsWith("["))
            {
                foreach (JObject c in JArray.Parse(cookie))
                    driver.Manage().Cookies.AddCookie(new OpenQA.Selenium.Cookie((string)c["name"], (string)c["value"], (string)c["domain"], (string)c["path"] ?? "/", null));
            }
            else
            {
                foreach (var pair in cookie.Split(';').Select(p => p.Trim()).Where(p => p.Contains("=")))
                    driver.Manage().Cookies.AddCookie(new OpenQA.Selenium.Cookie(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1)));
            }
            return null;
        });

        /// <summary>The cookies sent to url (or to the current page) as "a=1; b=2".</summary>
        public BrowserResult GetCookie(string url) => Run(() =>
        {
            var answer = (IDictionary<string, object>)driver.ExecuteCdpCommand("Network.getCookies",
                new Dictionary<string, object> { ["urls"] = new[] { string.IsNullOrEmpty(url) ? driver.Url : url } });
            return string.Join("; ", ((IEnumerable<object>)answer["cookies"]).Cast<IDictionary<string, object>>().Select(c => c["name"] + "=" + c["value"]));
        });

        public BrowserResult GetAllCookie() => Run(() =>
        {
            var answer = (IDictionary<string, object>)driver.ExecuteCdpCommand("Network.getAllCookies", new Dictionary<string, object>());
            return ((IEnumerable<object>)answer["cookies"]).Cast<IDictionary<string, object>>()
                .Select(c => new { name = c["name"], value = c["value"], domain = c["domain"], path = c["path"] }).ToList();
        });

        public BrowserResult ClearCookies() => Run(() => driver.ExecuteCdpCommand("Network.clearBrowserCookies", new Dictionary<string, object>()));

        public BrowserResult GetLocalStorage(string key) => Run(() => Script("return window.localStorage.getItem(arguments[0]);", key));

        public BrowserResult SetLocalStorage(string key, string value) => Run(() => Script("window.localStorage.setItem(arguments[0], arguments[1]);", key, value));

        /// <summary>
        /// format is ignored: Selenium's screenshot bytes are PNG, so the file is PNG whatever
        /// format names.
        /// </summary>
        public BrowserResult GetChromeWindowImage(string filePath, ImageFormat format) => Run(() =>
        {
            File.WriteAllBytes(filePath, driver.GetScreenshot().AsByteArray);
            return filePath;
        });

        public BrowserResult GetImage(string selector, string filePath, ImageFormat format, int index, bool searchAllIframe, bool isXPath) => Run(() =>
        {
            // As with the window image, format is ignored and the element's screenshot is written
            // as PNG.
            File.WriteAllBytes(filePath, ((ITakesScreenshot)Find(selector, index, searchAllIframe, isXPath)).GetScreenshot().AsByteArray);
            return filePath;
        });

        public BrowserResult ExecuteJs(string js, bool inIframe) => Run(() =>
        {
            Frame(inIframe);
            return Script(js)?.ToString();
        });

        public bool FindControl(string selector, int index, bool searchAllIframe, bool isXPath) => Run(() => Find(selector, index, searchAllIframe, isXPath)).Success;

        public bool PageLoadWait(string selector, int index, bool searchAllIframe, bool isXPath, int loop, int sleepSec)
        {
            for (int i = 0; i < Math.Max(1, loop); i++)
            {
                if (FindControl(selector, index, searchAllIframe, isXPath)) return true;
                Thread.Sleep(Math.Max(0, sleepSec) * 1000);
            }
            return false;
        }

        public BrowserResult GetPageHtml(bool inIframe) => Run(() => { Frame(inIframe); return driver.PageSource; });

        public BrowserResult GetPageTitle(bool inIframe) => Run(() => { Frame(inIframe); return driver.Title; });

        public BrowserResult GetPageBodyHtml(bool inIframe) => Run(() => { Frame(inIframe); return Script("return document.body.innerHTML;"); });

        public BrowserResult GetPageUrl(bool inIframe) => Run(() => { Frame(inIframe); return driver.Url; });

        /// <summary>A property of the element: "text" is its visible text, else the DOM property or the attribute.</summary>
        private static string Read(IWebElement element, string property)
        {
            if (string.IsNullOrEmpty(property) || property.Equals("text", StringComparison.OrdinalIgnoreCase)) return element.Text;
            return element.GetDomProperty(property) ?? element.GetAttribute(property);
        }

        public BrowserResult GetElementAttribute(string selector, string property, int index, bool searchAllIframe, bool isXPath) =>
            Run(() => Read(Find(selector, index, searchAllIframe, isXPath), property));

        public BrowserResult GetSomeText(string selector, string property, bool isXPath, bool searchAllIframe) => Run(() =>
        {
            Find(selector, 0, searchAllIframe, isXPath); // switches into the frame that holds the matches
            var all = driver.FindElements(isXPath ? By.XPath(selector) : By.CssSelector(selector));
            return all.Select(e => Read(e, property)).ToList();
        });

        public BrowserResult GetTabUrls() => Run(() =>
        {
            var current = driver.CurrentWindowHandle;
            var urls = new List<string>();
            ForEachTab(handle => urls.Add(driver.Url));
            driver.SwitchTo().Window(current);
            return urls;
        });

        public BrowserResult SetValue(string selector, string property, string value, int index, bool searchAllIframe, bool isXPath) => Run(() =>
            Script("var e = arguments[0]; e[arguments[1]] = arguments[2]; e.dispatchEvent(new Event('input', {bubbles: true})); e.dispatchEvent(new Event('change', {bubbles: true}));",
                Find(selector, index, searchAllIframe, isXPath), string.IsNullOrEmpty(property) ? "value" : property, value));

        /// <summary>There is no native file dialog here: the path goes into the page's file input.</summary>
        public BrowserResult UploadFile(string filePath, string windowTitle) => Run(() =>
        {
            driver.SwitchTo().DefaultContent();
            var input = driver.FindElements(By.CssSelector("input[type=file]")).FirstOrDefault() ?? throw new NoSuchElementException("No file input on the page");
            input.SendKeys(filePath.Replace('\\', '/'));
            return null;
        });

        public BrowserResult ActiveBrowser() => Run(() => driver.ExecuteCdpCommand("Page.bringToFront", new Dictionary<string, object>()));

        private static readonly Dictionary<specialkey, string> keys = new Dictionary<specialkey, string>
        {
            [specialkey.TAB] = Keys.Tab, [specialkey.ENTER] = Keys.Enter, [specialkey.UP] = Keys.ArrowUp, [specialkey.DOWN] = Keys.ArrowDown,
            [specialkey.LEFT] = Keys.ArrowLeft, [specialkey.RIGHT] = Keys.ArrowRight, [specialkey.HOME] = Keys.Home, [specialkey.END] = Keys.End,
            [specialkey.PGUP] = Keys.PageUp, [specialkey.PGDN] = Keys.PageDown, [specialkey.BACKSPACE] = Keys.Backspace,
            [specialkey.DELETE] = Keys.Delete, [specialkey.ESC] = Keys.Escape,
        };

        private void Pause(int minInterval, int maxInterval) => Thread.Sleep(random.Next(Math.Max(0, minInterval), Math.Max(minInterval, maxInterval) + 1));

        /// <summary>
        /// byProtocol is ignored, and every key goes through Selenium Actions. A key missing from
        /// the keys table throws KeyNotFoundException, which Run turns into a failed result.
        /// </summary>
        public BrowserResult KeywordEmulationSpecialKeys(specialkey key, int sendTimes, int minInterval, int maxInterval, bool byProtocol) => Run(() =>
        {
            for (int i = 0; i < Math.Max(1, sendTimes); i++)
            {
                new Actions(driver).SendKeys(keys[key]).Perform();
                Pause(minInterval, maxInterval);
            }
            return null;
        });

        public BrowserResult KeywordEmulation(string text, int minInterval, int maxInterval) => Run(() =>
        {
            foreach (char c in text)
            {
                new Actions(driver).SendKeys(c.ToString()).Perform();
                Pause(minInterval, maxInterval);
            }
            return null;
        });

        public BrowserResult ElementOperate(string selector, string eventName, int index, bool isXPath, bool searchAllIframe) => Run(() =>
            Script("arguments[0].dispatchEvent(new Event(arguments[1], {bubbles: true}));", Find(selector, index, searchAllIframe, isXPath), eventName));

        public BrowserResult ClickElementJs(string selector, int index, bool searchAllIframe, bool isXPath) => Run(() =>
            Script("arguments[0].click();", Find(selector, index, searchAllIframe, isXPath)));

        public BrowserResult MouseClickElement(string selector, int index, int clickCount, bool searchAllIframe, bool isXPath, bool rightClick = false) => Run(() =>
        {
            var element = Find(selector, index, searchAllIframe, isXPath);
            var actions = new Actions(driver).MoveToElement(element);
            (rightClick ? actions.ContextClick() : clickCount > 1 ? actions.DoubleClick() : actions.Click()).Perform();
            return null;
        });

        public BrowserResult MoveElementJs(string selector, int offsetX, int offsetY, int moveTime, int index, bool searchAllIframe, bool isXPath) => Run(() =>
        {
            new Actions(driver).MoveToElement(Find(selector, index, searchAllIframe, isXPath), offsetX, offsetY).Pause(TimeSpan.FromMilliseconds(Math.Max(0, moveTime))).Perform();
            return null;
        });

        public BrowserResult ElementTouchOperate(string selector, int index, bool searchAllIframe, bool isXPath) => Run(() =>
            Script("var e = arguments[0]; ['touchstart', 'touchend'].forEach(function (t) { e.dispatchEvent(new Event(t, {bubbles: true})); }); e.click();",
                Find(selector, index, searchAllIframe, isXPath)));

        /// <summary>Scrolls the element to its top (position 0) or bottom (2), offset pixels away.</summary>
        public BrowserResult ElementScroll(string selector, string container, int index, int position, int offset, bool searchAllIframe, bool isXPath) => Run(() =>
            Script("var e = arguments[0]; e.scrollTop = arguments[1] == 0 ? arguments[2] : e.scrollHeight - e.clientHeight - arguments[2]; return e.scrollTop;",
                Find(selector, index, searchAllIframe, isXPath), position, offset));

        /// <summary>The host's human simulator: for duration seconds, moves over the element and scrolls the page in
        /// small random steps, faster with a higher simulation speed.</summary>
        public void Browse(string selector, int duration, int speed)
        {
            var end = DateTime.Now.AddSeconds(duration);
            IWebElement element;
            try { element = Find(selector, 0, false, false); }
            catch (NoSuchElementException) { return; } // a selector that matches nothing: nothing to simulate on
            while (DateTime.Now < end)
            {
                new Actions(driver).MoveToElement(element, random.Next(-5, 6), random.Next(-5, 6)).Perform();
                Script("window.scrollBy(0, arguments[0]);", random.Next(-40, 80));
                Thread.Sleep(400 / Math.Max(1, speed));
            }
        }
    }
}
