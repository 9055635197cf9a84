using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BrowserLocalApi;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>The host stand-in installed once, test pages on 127.0.0.1, and one started profile's browser.</summary>
    public class BrowserFixture : IDisposable
    {
        /// <summary>
        /// Serves the test pages. Url builds its addresses from this server's Port property, not
        /// from the 0 passed to the constructor.
        /// </summary>
        public readonly LoopbackHttpServer Pages;
        public readonly string ProfileId;
        public readonly int BrowserId;
        /// <summary>
        /// This is the error text for an unknown method, as the host gives it in Chinese. It can
        /// only be read in the constructor, before Init switches the language to English.
        /// </summary>
        public readonly string ChineseNotFound;

        /// <summary>
        /// This one page serves most tests. Clicking #b sets #h to 'clicked'. #events reacts to
        /// double click, mouse over and touch start. #scroll is a 50px box over 500px of content,
        /// so its furthest scrollTop is 450. The p.inner paragraph lies inside an iframe.
        /// </summary>
        const string Index = @"<html><head><title>Test page</title></head><body>
<h1 id='h'>Hello</h1><input id='name'><button id='b' onclick=""document.getElementById('h').textContent='clicked'"">Go</button>
<div id='events' ondblclick=""this.textContent='dbl'"" onmouseover=""this.title='over'"" ontouchstart=""this.dataset.touch='yes'"">events</div>
<div id='scroll' style='height:50px;overflow:auto'><div style='height:500px'>tall</div></div>
<input type='file' id='f'><ul><li class='i'>one</li><li class='i'>two</li></ul>
<iframe srcdoc=""<p class='inner'>in frame</p>""></iframe></body></html>";

        public BrowserFixture()
        {
            // Order matters here. The Chinese answer must be read after Install("CN") and before
            // Init("EN"), and every error text the tests compare later is English.
            BrowserHost.Install("CN");
            ChineseNotFound = JObject.Parse(ApiController.Execute("NOPE", "X", "{}"))["error"].ToString();
            ApiController.Init("EN");
            // Paths starting with /late get a page whose #late paragraph appears only after 1.5
            // seconds. Paths starting with /other get a page titled Other. Every other path,
            // including / and /index.html, gets Index.
            Pages = new LoopbackHttpServer(0, r =>
                r.Path.StartsWith("/late") ? "<html><body><script>setTimeout(function(){document.body.innerHTML='<p id=\"late\">late</p>'}, 1500)</script></body></html>"
                : r.Path.StartsWith("/other") ? "<html><head><title>Other</title></head><body>other</body></html>"
                : Index);
            // CREATE answers with the new profile id as its result. START answers with an object
            // whose browserId names the browser the tests drive.
            ProfileId = (string)Call("PROFILE", "CREATE", new { name = "test profile", group = "g" })["result"];
            BrowserId = (int)Call("PROFILE", "START", new { profileId = ProfileId })["result"]["browserId"];
        }

        public string Url(string path) => "http://127.0.0.1:" + Pages.Port + path;

        /// <summary>
        /// A string is sent exactly as given, so a test can pass raw JSON such as the literal null.
        /// Any other object is serialized with Json.NET first.
        /// </summary>
        public static JObject Call(string group, string function, object data) =>
            JObject.Parse(ApiController.Execute(group, function, data is string s ? s : Newtonsoft.Json.JsonConvert.SerializeObject(data)));

        public void Dispose()
        {
            // Closes every browser the host knows about, including ones that tests started, not
            // just BrowserId.
            ApiController.FuncCloseBrowser(BrowserHost.Browsers.Keys.ToList());
            Pages.Dispose();
        }
    }

    /// <summary>
    /// xUnit runs the tests of one class one after another and builds a new instance for each, so
    /// all of them take turns with the fixture's single browser and profile.
    /// </summary>
    public class BrowserLocalApiTests : IClassFixture<BrowserFixture>
    {
        readonly BrowserFixture f;
        readonly int b;

        public BrowserLocalApiTests(BrowserFixture fixture)
        {
            f = fixture;
            b = f.BrowserId;
            // Resets the shared browser to a single tab on the index page. Each test then starts
            // there, whatever tabs or page the previous test left behind.
            Ok("BROWSER", "RESETTABURLS", new { browserId = b, urls = new[] { f.Url("/index.html") } });
        }

        /// <summary>
        /// Fails the test when success is false, using the whole answer as the message. Otherwise
        /// it returns only the result.
        /// </summary>
        JToken Ok(string group, string function, object data)
        {
            var answer = BrowserFixture.Call(group, function, data);
            Assert.True((bool)answer["success"], answer.ToString());
            return answer["result"];
        }

        /// <summary>
        /// Builds the searchElement object the API expects. The index is zero-based among the
        /// matches, and searchAllIframe must be true to find elements inside frames.
        /// </summary>
        static object Search(string selector, int index = 0, bool iframes = false, bool xpath = false) =>
            new { selector, index, searchAllIframe = iframes, isXPath = xpath };

        [Fact]
        public void Profiles_are_listed_created_started_and_closed()
        {
            var list = Ok("PROFILE", "LIST", new { });
            Assert.Contains(list, p => (string)p["id"] == f.ProfileId && (string)p["name"] == "test profile");
            var started = Ok("PROFILE", "START", new { profileId = f.ProfileId });
            Assert.Equal(b, (int)started["browserId"]);
            Assert.True((bool)started["isOpen"]);
            Assert.StartsWith("ws://", (string)started["wsDebugAddress"]);

            // ENVIRONMENT CREATE makes a second profile and answers with its id as a plain string.
            var other = (string)Ok("ENVIRONMENT", "CREATE", new { name = "second" });
            // Starting by profileIdList answers with a null result and starts the browser in the
            // background. The loop below therefore polls up to 300 times at 100 ms, 30 seconds in
            // all, until browserId becomes nonzero.
            Assert.Equal(JTokenType.Null, Ok("PROFILE", "START", new { profileIdList = new[] { other } }).Type);
            // Single throws unless exactly one profile has the new id, so this line checks that
            // the profile is listed once.
            BrowserHost.Profiles.Single(p => p.id == other);
            for (int i = 0; i < 300 && BrowserHost.Profiles.Single(p => p.id == other).browserId == 0; i++) Thread.Sleep(100);
            Ok("PROFILE", "CLOSE", new { profileId = other });
            // Closing a profile sets its browserId back to 0.
            Assert.Equal(0, BrowserHost.Profiles.Single(p => p.id == other).browserId);
            // An empty profile name is refused with success false.
            Assert.False((bool)BrowserFixture.Call("PROFILE", "CREATE", new { name = "" })["success"]);
        }

        [Fact]
        public void Tabs_are_opened_switched_listed_and_closed()
        {
            // With newTab set, each load opens a further tab, so the tabs are index, other and
            // about:blank in that order.
            Ok("BROWSER", "LOADURL", new { browserId = b, url = f.Url("/other.html"), newTab = true });
            Ok("BROWSER", "LOADURL", new { browserId = b, url = "about:blank", newTab = true });
            Assert.Equal(new[] { f.Url("/index.html"), f.Url("/other.html"), "about:blank" }, Ok("BROWSER", "SCRAPEALLTABURL", new { browserId = b }).ToObject<string[]>());
            // CLOSEEMPTYTABS removes the about:blank tab, as the final list below shows.
            Ok("BROWSER", "CLOSEEMPTYTABS", new { browserId = b });
            // The url only needs to be part of the tab's address. /index picks the /index.html
            // tab, and /other below picks the other page.
            Ok("BROWSER", "SWITCHTAB", new { browserId = b, url = f.Url("/index") });
            Assert.Equal("Test page", (string)Ok("BROWSER", "SCRAPESPECIALTEXT", new { browserId = b, specialText = "Title" }));
            Ok("BROWSER", "CLOSETAB", new { browserId = b, url = f.Url("/other") });
            Assert.Equal(new[] { f.Url("/index.html") }, Ok("BROWSER", "SCRAPEALLTABURL", new { browserId = b }).ToObject<string[]>());
        }

        [Fact]
        public void Cookies_and_storage()
        {
            Ok("BROWSER", "CLEARCOOKIES", new { browserId = b });
            // Both cookies arrive in one string, separated by '; '.
            Ok("BROWSER", "SETCOOKIE", new { browserId = b, cookie = "sid=abc; lang=en" });
            // GETCOOKIE joins the cookies with '; ' in no fixed order, so they are sorted before
            // the comparison.
            Assert.Equal(new[] { "lang=en", "sid=abc" }, ((string)Ok("BROWSER", "GETCOOKIE", new { browserId = b, url = f.Url("/") })).Split(new[] { "; " }, StringSplitOptions.None).OrderBy(c => c));
            Assert.Equal(new[] { "lang", "sid" }, Ok("BROWSER", "GETALLCOOKIES", new { browserId = b }).Select(c => (string)c["name"]).OrderBy(n => n));
            Ok("BROWSER", "CLEARCOOKIES", new { browserId = b });
            // With no cookies left, GETCOOKIE gives an empty string.
            Assert.Equal("", (string)Ok("BROWSER", "GETCOOKIE", new { browserId = b, url = f.Url("/") }));

            // The storage calls take Key and Value with capital first letters.
            Ok("BROWSER", "SETSTORAGE", new { browserId = b, Key = "k", Value = "v1" });
            Assert.Equal("v1", (string)Ok("BROWSER", "GETSTORAGE", new { browserId = b, Key = "k" }));
        }

        [Fact]
        public void Screenshots_and_javascript()
        {
            var window = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // GETIMAGE answers with the path it wrote the picture to.
            Assert.Equal(window, (string)Ok("BROWSER", "GETIMAGE", new { browserId = b, filePath = window }));
            var element = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // With elementScreenshot set, only the #h heading is captured, so its image must be
            // smaller than the window's in both width and height.
            Ok("BROWSER", "GETIMAGE", new { browserId = b, filePath = element, elementScreenshot = true, searchElement = Search("#h") });
            using (var full = System.Drawing.Image.FromFile(window))
            using (var part = System.Drawing.Image.FromFile(element))
                Assert.True(part.Width < full.Width && part.Height < full.Height);
            // EXECUTEJS runs the script as a function body and answers with what it returns.
            Assert.Equal("Test page!", (string)Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "return document.title + '!';" }));
        }

        [Fact]
        public void Elements_are_found_by_index_xpath_and_in_iframes_waited_for_scraped_and_set()
        {
            // Two li.i elements match. Index 1 is the second one, and index 2 is out of range and
            // fails.
            Ok("BROWSER", "FINDELEMENT", new { browserId = b, searchElement = Search("li.i", 1) });
            Assert.False((bool)BrowserFixture.Call("BROWSER", "FINDELEMENT", new { browserId = b, searchElement = Search("li.i", 2) })["success"]);
            // p.inner lives inside the iframe, so it is found only once searchAllIframe is true.
            Assert.False((bool)BrowserFixture.Call("BROWSER", "FINDELEMENT", new { browserId = b, searchElement = Search("p.inner") })["success"]);
            Ok("BROWSER", "FINDELEMENT", new { browserId = b, searchElement = Search("p.inner", 0, true) });
            // XPath positions start at 1, unlike index, so //li[2] is the second item, 'two'.
            Assert.Equal("two", (string)Ok("BROWSER", "SCRAPEONETEXT", new { browserId = b, searchElement = Search("//li[2]", 0, false, true), property = "text" }));
            Assert.Equal(new[] { "one", "two" }, Ok("BROWSER", "SCRAPESOMETEXT", new { browserId = b, searchElement = Search("li.i"), property = "text" }).ToObject<string[]>());
            Assert.Equal("in frame", (string)Ok("BROWSER", "SCRAPESOMETEXT", new { browserId = b, searchElement = Search("p.inner", 0, true), property = "text" })[0]);
            // Body gives the page's HTML as the browser writes it back, with double quotes where
            // the source used single ones.
            Assert.Contains("<h1 id=\"h\">", (string)Ok("BROWSER", "SCRAPESPECIALTEXT", new { browserId = b, specialText = "Body" }));
            Assert.Equal(f.Url("/index.html"), (string)Ok("BROWSER", "SCRAPESPECIALTEXT", new { browserId = b, specialText = "Url" }));
            Ok("BROWSER", "SETVALUE", new { browserId = b, searchElement = Search("#name"), property = "value", value = "Ada" });
            Assert.Equal("Ada", (string)Ok("BROWSER", "SCRAPEONETEXT", new { browserId = b, searchElement = Search("#name"), property = "value" }));

            // #late appears 1.5 seconds after this load and is found within 10 tries. #never is
            // still missing after 2 tries, so that wait fails.
            Ok("BROWSER", "LOADURL", new { browserId = b, url = f.Url("/late.html") });
            Ok("BROWSER", "PAGELOADWAIT", new { browserId = b, searchElement = Search("#late"), loop = 10, sleep = 1 });
            Assert.False((bool)BrowserFixture.Call("BROWSER", "PAGELOADWAIT", new { browserId = b, searchElement = Search("#never"), loop = 2, sleep = 0 })["success"]);
        }

        [Fact]
        public void Keystrokes_element_operations_upload_and_active()
        {
            // Clicking #name gives it focus, so the keystrokes below go into it.
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#name"), operateType = "MouseClick" });
            Ok("BROWSER", "KEYSTROKESEMULATION", new { browserId = b, text = "Abc", minInterval = 1, maxInterval = 5 });
            // Typing Abc and then two backspaces leaves A: Abc, then Ab, then A.
            Ok("BROWSER", "KEYSTROKESEMULATION", new { browserId = b, isSpecialKey = true, specialKey = "BACKSPACE", sendTimes = 2 });
            Assert.Equal("A", (string)Ok("BROWSER", "SCRAPEONETEXT", new { browserId = b, searchElement = Search("#name"), property = "value" }));

            // Reads a property of #events through script, to see which of its handlers fired.
            string Events(string property) => (string)Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "return document.getElementById('events')." + property + ";" });
            // MouseMove over #events fires its mouseover handler, which sets title to 'over'.
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#events"), operateType = "MouseMove", moveTime = 10 });
            Assert.Equal("over", Events("title"));
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#events"), operateType = "Touch" });
            Assert.Equal("yes", Events("dataset.touch"));
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#events"), operateType = "MouseDoubleClick" });
            Assert.Equal("dbl", Events("textContent"));
            // Event dispatches the named DOM event, so the button's onclick changes #h to
            // 'clicked'.
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#b"), operateType = "Event", eventName = "click" });
            Assert.Equal("clicked", (string)Ok("BROWSER", "SCRAPEONETEXT", new { browserId = b, searchElement = Search("#h"), property = "text" }));
            Ok("BROWSER", "ELEMENTOPERATE", new { browserId = b, searchElement = Search("#scroll"), operateType = "ScrollBottom" });
            // Scrolled to the bottom, scrollTop is the 500 px of content minus the 50 px box,
            // which is 450.
            Assert.Equal("450", (string)Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "return String(document.getElementById('scroll').scrollTop);" }));

            var upload = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(upload, "data");
            Ok("BROWSER", "UPLOADFILE", new { browserId = b, filePath = upload, windowTitle = "Open" });
            // The name read back from #f's files shows the upload reached the page's only file
            // input.
            Assert.Equal(Path.GetFileName(upload), (string)Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "return document.getElementById('f').files[0].name;" }));
            Ok("BROWSER", "ACTIVE", new { browserId = b });
        }

        [Fact]
        public void Host_callbacks_simulator_account_attributes_global_params_and_verify()
        {
            // Counts mousemove events in the page, so the simulator's movements can be seen.
            Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "window.moves = 0; document.addEventListener('mousemove', function () { window.moves++; }); return '';" });
            var start = DateTime.Now;
            // The simulator keeps moving for the given duration, so the call takes at least one
            // second and the counter rises above zero.
            Ok("BROWSER", "HUMANSIMULATOR", new { browserId = b, selector = "#h", duration = 1 });
            Assert.True((DateTime.Now - start).TotalSeconds >= 1);
            Assert.NotEqual("0", (string)Ok("BROWSER", "EXECUTEJS", new { browserId = b, js = "return String(window.moves);" }));
            // A selector that matches nothing still gives success.
            Ok("BROWSER", "HUMANSIMULATOR", new { browserId = b, selector = "#no-such-thing", duration = 1 });
            Ok("BROWSER", "SAVEACCOUNTATTRIBUTE", new { profileId = f.ProfileId, name = "email", value = "a@b.test" });
            Ok("BROWSER", "SAVEACCOUNTATTRIBUTES", new { profileId = f.ProfileId, nameValues = new Dictionary<string, string> { ["phone"] = "123" } });
            // Both attribute calls write into BrowserHost.AccountAttributes under the profile id.
            // One writes a single pair, the other several at once.
            Assert.Equal(new[] { "a@b.test", "123" }, new[] { BrowserHost.AccountAttributes[f.ProfileId]["email"], BrowserHost.AccountAttributes[f.ProfileId]["phone"] });
            Ok("GLOBALPARAMS", "SET", new { simulationSpeed = 3 });
            Assert.Equal(3, BrowserHost.SimulationSpeed);
            // VERIFY plugin answers with a string starting with '0|' for this key.
            Assert.StartsWith("0|", (string)Ok("VERIFY", "plugin", new { key = "any key" }));
        }

        [Fact]
        public void Rights_and_error_answers_in_both_languages()
        {
            // LOADURL refuses a nonzero pluginid such as 7. A pluginid of 0 passes the rights
            // check.
            var plugin = BrowserFixture.Call("BROWSER", "LOADURL", new { browserId = b, url = f.Url("/"), pluginid = 7 });
            Assert.Equal("You have no right to use this api", (string)plugin["error"]);
            Ok("BROWSER", "SCRAPEALLTABURL", new { browserId = b, pluginid = 0 });

            // An unknown browserId gives an error together with a browserNotFound flag.
            var missing = BrowserFixture.Call("BROWSER", "LOADURL", new { browserId = 99, url = "x" });
            Assert.Equal("Browser is not found", (string)missing["error"]);
            Assert.True((bool)missing["browserNotFound"]);
            // Passing the literal JSON null as data gives 'Parameter is null'.
            Assert.Equal("Parameter is null", (string)BrowserFixture.Call("BROWSER", "GETSTORAGE", "null")["error"]);
            Assert.Equal("Method is not found", (string)BrowserFixture.Call("BROWSER", "NOPE", new { })["error"]);
            Assert.Equal("没有找到的匹配的接口方法", f.ChineseNotFound);

            // ApiController's callbacks are static and shared with the other tests, so the
            // simulator is restored in finally even if the assertion fails. While the callback is
            // null, HUMANSIMULATOR answers 'Method is not realized'.
            var simulator = ApiController.FuncHumanSimulator;
            ApiController.FuncHumanSimulator = null;
            try { Assert.Equal("Method is not realized", (string)BrowserFixture.Call("BROWSER", "HUMANSIMULATOR", new { browserId = b, selector = "#h", duration = 1 })["error"]); }
            finally { ApiController.FuncHumanSimulator = simulator; }
        }
    }
}
