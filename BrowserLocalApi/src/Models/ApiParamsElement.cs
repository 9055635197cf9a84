/*
 * Defines the request bodies of the local browser API, all marked Serializable. Each Param_ class
 * that derives from ApiParamBase sets the inherited path in its constructor, which ties one type
 * to one route. Param_Browser_SearchElement bundles into one object the search arguments that
 * IBrowser's search overloads take one by one.
 */
using System;
using System.Collections.Generic;

namespace BrowserLocalApi.Models
{
    /// <summary>
    /// How to find an element: a CSS selector (or XPath), the filters it must pass, which of the matches (index),
    /// under which saved element (parent), and in the iframes too.
    /// </summary>
    [Serializable]
    public class Param_Browser_SearchElement
    {
        public string selector { get; set; }
        /// <summary>
        /// Each entry has the same fields as FilterConditionInfo, one condition per entry.
        /// </summary>
        public List<ElementFilterConditionInfo> filters { get; set; }
        public int index { get; set; }
        public string parent { get; set; }
        public bool searchAllIframe { get; set; }
        public string selectorForSearchIframe { get; set; }
        public bool isXPath { get; set; }
    }

    [Serializable]
    public class ElementFilterConditionInfo
    {
        public string attribute { get; set; }
        public matchtype matchType { get; set; }
        public string value { get; set; }
        public int matchIndex { get; set; }
    }

    [Serializable]
    public class Param_Browser_KeystrokesEmulation : ApiParamBase
    {
        public Param_Browser_KeystrokesEmulation()
        {
            path = "/BROWSER/KEYSTROKESEMULATION";
        }
        public int browserId { get; set; }
        public bool isSpecialKey { get; set; }
        public specialkey specialKey { get; set; }
        /// <summary>
        /// Defaults to 1, so a request that leaves it out still sends the special key once rather
        /// than zero times.
        /// </summary>
        public int sendTimes { get; set; } = 1;
        /// <summary>
        /// minInterval and maxInterval are passed to the keystroke calls as the pair of the same
        /// name, in that order.
        /// </summary>
        public int minInterval { get; set; }
        public int maxInterval { get; set; }
        public string text { get; set; }
    }

    [Serializable]
    public class Param_Browser_ElementOperate : ApiParamBase
    {
        public Param_Browser_ElementOperate()
        {
            path = "/BROWSER/ELEMENTOPERATE";
        }
        public int browserId { get; set; }
        [Obsolete("已过时")]
        public string elementName { get; set; }
        [Obsolete("已过时")]
        public bool searchAllIframe { get; set; }
        /// <summary>
        /// Newer requests describe the element here. The obsolete elementName and searchAllIframe
        /// pair matches the arguments of IBrowser's name-based overloads.
        /// </summary>
        public Param_Browser_SearchElement searchElement { get; set; }
        /// <summary>
        /// operateType chooses the operation, eventName is used by ControlOperate, and moveTime by
        /// the move calls.
        /// </summary>
        public operate operateType { get; set; }
        public string eventName { get; set; }
        public int moveTime { get; set; }
    }

    [Serializable]
    public class Param_Browser_HumanSimulator : ApiParamBase
    {
        public Param_Browser_HumanSimulator()
        {
            path = "/BROWSER/HUMANSIMULATOR";
        }
        public int browserId { get; set; }
        public string selector { get; set; }
        public int duration { get; set; }
    }

    [Serializable]
    public class Param_Browser_SaveAccountAttribute : ApiParamBase
    {
        public Param_Browser_SaveAccountAttribute()
        {
            path = "/BROWSER/SAVEACCOUNTATTRIBUTE";
        }
        public string profileId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    [Serializable]
    public class Param_Browser_SaveAccountAttributes : ApiParamBase
    {
        public Param_Browser_SaveAccountAttributes()
        {
            path = "/BROWSER/SAVEACCOUNTATTRIBUTES";
        }
        public string profileId { get; set; }
        /// <summary>
        /// Several name/value pairs for one profile in a single request. Being a Dictionary, it
        /// cannot hold the same name twice.
        /// </summary>
        public Dictionary<string, string> nameValues { get; set; }
    }
}
