/*
 * Keeps an ordered list of routes and resolves an address to the first route whose Url matches,
 * ignoring case, once any query is cut off. The name-taking Add overloads check their arguments
 * and reject a duplicate; Add(Route) appends without checks; Match scans in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebRTCFramework.Server.Internal.Routing
{
    public class Router
    {
        public List<Route> Routes { get; set; }

        public Router()
        {
            Routes = new List<Route>();
        }

        public void Add(string name, string url, string controller, string action, Type controllerType)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            if (string.IsNullOrEmpty(controller))
                throw new ArgumentNullException("controller");

            if (string.IsNullOrEmpty(action))
                throw new ArgumentNullException("action");
            // A duplicate means the same controller, action and url ignoring case; name and
            // controllerType are not compared, so "Home", "index", "/a" clashes with "home",
            // "Index", "/A".
            if (Routes.Any(m => { return m.Controller.Equals(controller, System.StringComparison.OrdinalIgnoreCase) && m.Action.Equals(action, System.StringComparison.OrdinalIgnoreCase) && m.Url.Equals(url, System.StringComparison.OrdinalIgnoreCase); }))
            {
                throw new ArgumentException("route has existed.");
            }
            Route route = new Route(name, url, controller, action, controllerType);
            Routes.Add(route);
        }
        public void Add(string url, string controller, string action, Type controllerType)
        {
            // The url doubles as the route's name.
            Add(url, url, controller, action, controllerType);
        }

        public void Add(Route route)
        {
            Routes.Add(route);
        }

        public void Remove(Route route)
        {
            Routes.Remove(route);
        }

        /// <summary>
        /// Returns the first route, in list order, whose Url equals the given address (without its
        /// query) ignoring case; returns null on null, empty or no match.
        /// </summary>
        public Route Match(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            // The first split already cuts at the first '?', so "/a?x=1?y" becomes "/a" and the
            // loop then stops.
            while (url.Split('?')[0]!= url) 
            {
                url = url.Split('?')[0];
            }
            Route fr = null;
            // The break keeps the earliest added route when several share a Url.
            foreach (Route r in Routes)
            {
                if(string.Equals(r.Url, url, StringComparison.OrdinalIgnoreCase))
                {
                    fr = r;
                    break;
                }
            }
            return fr;
        }


    }
}
