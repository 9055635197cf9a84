// Stand-in for the fingerprint-browser manager that hosts BrowserLocalApi (the host program is not in the
// repo). It sets ApiController's delegates: profiles kept in memory, one headless chromium per started profile
// driven through SeleniumBrowser, account attributes and the simulation speed kept in memory, the rights check (the
// user's own calls allowed, calls carrying a pluginid refused) and a plugin key check that always refuses.
using BrowserLocalApi;
using BrowserLocalApi.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace StandIns
{
    public static class BrowserHost
    {
        public static readonly List<ApiProfile> Profiles = new List<ApiProfile>();
        public static readonly Dictionary<int, SeleniumBrowser> Browsers = new Dictionary<int, SeleniumBrowser>();
        public static readonly Dictionary<string, Dictionary<string, string>> AccountAttributes = new Dictionary<string, Dictionary<string, string>>();
        public static int SimulationSpeed = 1;
        private static int lastBrowserId;

        /// <summary>Hands the host's work to ApiController and sets the message language.</summary>
        public static void Install(string language = "EN")
        {
            ApiController.FuncCheckApiRight = (group, function, isPlugin) => !isPlugin;
            ApiController.FuncAuthVerifyPlugin = key => "0|The key is not valid";
            ApiController.FuncGetProfileList = (type, page) => { lock (Profiles) return Profiles.ToList(); };
            ApiController.FuncCreateProfile = CreateProfile;
            ApiController.FuncStartBrowser = StartBrowser;
            ApiController.FuncGetBrowserIdList = ids => { lock (Profiles) return Profiles.Where(p => ids.Contains(p.id) && p.browserId > 0).Select(p => p.browserId).ToList(); };
            ApiController.FuncCloseBrowser = CloseBrowsers;
            ApiController.FuncFindBrowser = id => { lock (Browsers) return Browsers.TryGetValue(id, out var b) ? b : null; };
            ApiController.FuncSetSimulationSpeed = speed => SimulationSpeed = speed;
            ApiController.FuncSaveAccountAttribute = (profileId, name, value) => Attributes(profileId)[name] = value;
            ApiController.FuncSaveAccountAttributes = (profileId, values) => { foreach (var pair in values) Attributes(profileId)[pair.Key] = pair.Value; };
            ApiController.FuncHumanSimulator = (browserId, selector, duration) =>
            {
                lock (Browsers) if (Browsers.TryGetValue(browserId, out var b)) b.Browse(selector, duration, SimulationSpeed);
            };
            ApiController.Init(language);
        }

        private static Dictionary<string, string> Attributes(string profileId)
        {
            lock (AccountAttributes)
            {
                if (!AccountAttributes.TryGetValue(profileId ?? "", out var values)) AccountAttributes[profileId ?? ""] = values = new Dictionary<string, string>();
                return values;
            }
        }

        private static string CreateProfile(string name, string group, string proxy, int os, int version)
        {
            if (string.IsNullOrEmpty(name)) return "0|The profile needs a name";
            var profile = new ApiProfile { id = Guid.NewGuid().ToString("N"), name = name, group = group };
            lock (Profiles) Profiles.Add(profile);
            return "1|" + profile.id;
        }

        private static ApiBrowser StartBrowser(string profileId, bool waitOpen)
        {
            ApiProfile profile;
            lock (Profiles) profile = Profiles.FirstOrDefault(p => p.id == profileId);
            if (profile == null) return null;
            if (profile.browser != null && profile.browser.isOpen) return profile.browser;
            profile.browser = new ApiBrowser { isOpenning = true };
            var open = Task.Run(() =>
            {
                var browser = new SeleniumBrowser();
                int id = Interlocked.Increment(ref lastBrowserId);
                lock (Browsers) Browsers[id] = browser;
                profile.browserId = id;
                profile.browser = new ApiBrowser { browserId = id, isOpen = true, httpDebugAddress = browser.DebugAddress, wsDebugAddress = browser.WebSocketDebugAddress };
            });
            if (!waitOpen) return profile.browser;
            open.Wait();
            return profile.browser;
        }

        private static int CloseBrowsers(List<int> browserIds)
        {
            int closed = 0;
            foreach (int id in browserIds)
            {
                SeleniumBrowser browser;
                lock (Browsers)
                {
                    if (!Browsers.TryGetValue(id, out browser)) continue;
                    Browsers.Remove(id);
                }
                browser.Dispose();
                lock (Profiles)
                    foreach (var profile in Profiles.Where(p => p.browserId == id)) { profile.browserId = 0; profile.browser = null; }
                closed++;
            }
            return closed;
        }
    }
}
