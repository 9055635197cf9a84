/*
 * Turns local API profile requests into ApiController calls for listing, creating, starting and
 * closing browser profiles, and packs each outcome into an ApiResult. Each method first rejects a
 * null request with the shared null-parameter message. It then picks a branch from which request
 * fields are filled and calls the controller, which hands back data and error text through out
 * parameters. Those are copied into success, result and error. Closing by profile id takes two
 * controller calls in order: profile ids are resolved to browser ids, and then those browsers are
 * closed.
 */
using BrowserController;
using BrowserLocalApi.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BrowserLocalApi.Func
{
    class ProfileHelper
    {
        public static ApiResult List( Param_Profile_List param )
        {
            ApiResult apiResult = new ApiResult();

            if ( param != null )
            {
                List<ApiProfile> profileModels;
                string error;

                // The controller's bool decides the outcome; on false only its error text is
                // returned and no result is set.
                if ( ApiController.GetProfileList( param.type, out profileModels, out error ) )
                {
                    apiResult.success = true;
                    apiResult.result = profileModels;

                    // An empty or missing list still counts as success; the not-found message only
                    // tells the caller that nothing matched.
                    if ( profileModels == null || profileModels.Count == 0 )
                        apiResult.error = ContextHelper._browserIsNotFound;
                }
                else
                {
                    apiResult.error = error;
                }
            }
            else
            {
                apiResult.error = ContextHelper._nullParameter;
            }

            return apiResult;
        }

        public static ApiResult Create( Param_Profile_Create param )
        {
            ApiResult apiResult = new ApiResult();

            if ( param != null )
            {
                string profileId;
                string error;

                // On success the new profile's id becomes the result, so a caller can pass it on
                // to Start or Close.
                if ( ApiController.CreateProfile( param.name, param.group,
                                                  param.proxy, param.systemOS, param.browserVersion,
                                                  out profileId, out error ) )
                {
                    apiResult.result = profileId;
                    apiResult.success = true;
                }
                else
                {
                    apiResult.error = error;
                }
            }
            else
            {
                apiResult.error = ContextHelper._nullParameter;
            }

            return apiResult;
        }

        public static ApiResult Start( Param_Profile_Start param )
        {
            ApiResult apiResult = new ApiResult();

            if ( param != null )
            {
                // A non-empty id list wins over theProfileId; if both are sent, the single id is
                // ignored.
                if ( param.profileIdList != null && param.profileIdList.Count > 0 )
                {
                    bool success;
                    string error;

                    // Batch start returns no browser objects, and any controller error text is
                    // passed through alongside success.
                    success = ApiController.StartBrowser( param.profileIdList, out error );

                    apiResult.success = true;
                    apiResult.error = error;
                }
                else if ( !string.IsNullOrEmpty( param.theProfileId ) )
                {
                    ApiBrowser apiBrowser;
                    string error;

                    // The single-id path returns the started ApiBrowser as the result rather than
                    // only a flag.
                    if ( ApiController.StartBrowser( param.theProfileId, true, out apiBrowser, out error ) )
                    {
                        apiResult.result = apiBrowser;
                        apiResult.success = true;
                    }
                    else
                    {
                        apiResult.error = error;
                    }
                }
                else
                {
                    apiResult.error = ContextHelper._invalidProfileId;
                }
            }
            else
            {
                apiResult.error = ContextHelper._nullParameter;
            }

            return apiResult;
        }

        public static ApiResult Close( Param_Profile_Close param )
        {
            ApiResult apiResult = new ApiResult();

            if ( param != null )
            {
                // Profile ids are checked before browser ids, so a request with both closes by
                // profile and ignores the browser ids.
                if ( ( param.profileIdList != null && param.profileIdList.Count > 0 )
                     ||
                     !string.IsNullOrEmpty( param.theProfileId ) )
                {
                    List<string> profileIdList = new List<string>();

                    if ( param.profileIdList != null && param.profileIdList.Count > 0 )
                    {
                        foreach ( var s in param.profileIdList )
                            profileIdList.Add( s );
                    }
                    else if ( !string.IsNullOrEmpty( param.theProfileId ) )
                    {
                        profileIdList.Add( param.theProfileId );
                    }

                    // Profile ids are mapped to browser ids first; if that lookup fails, nothing
                    // is closed and the lookup error is returned.
                    if ( ApiController.GetBrowserIdList( profileIdList, out var browserIdList, out var error ) )
                    {
                        if ( ApiController.CloseBrowser( browserIdList, out int closedCount, out error ) )
                        {
                            // A call that succeeds but closes nothing counts as failure:
                            // closedCount 0 gives success false with the failed-to-close message,
                            // while 2 gives success true and an empty error.
                            apiResult.success = closedCount > 0;
                            apiResult.error = closedCount > 0 ? "" : ContextHelper._failedToCloseBrowser;
                        }
                        else
                        {
                            apiResult.error = error;
                        }
                    }
                    else
                    {
                        apiResult.error = error;
                    }
                }
                else if ( ( param.browserIdList != null && param.browserIdList.Count > 0 )
                          ||
                          param.browserId > 0 )
                {
                    // Browser ids are closed directly without a lookup; a list wins over
                    // browserId, and a browserId of 0 or below counts as absent.
                    List<int> browserIdList = new List<int>();

                    if ( param.browserIdList != null && param.browserIdList.Count > 0 )
                    {
                        foreach ( var i in param.browserIdList )
                            browserIdList.Add( i );
                    }
                    else if ( param.browserId > 0 )
                    {
                        browserIdList.Add( param.browserId );
                    }

                    if ( ApiController.CloseBrowser( browserIdList, out int closedCount, out var error ) )
                    {
                        apiResult.success = closedCount > 0;
                        apiResult.error = closedCount > 0 ? "" : ContextHelper._failedToCloseBrowser;
                    }
                    else
                    {
                        apiResult.error = error;
                    }
                }
                else
                {
                    // Reached when neither a profile id nor a positive browser id was given.
                    apiResult.error = ContextHelper._invalidProfileBrowserId;
                }
            }
            else
            {
                apiResult.error = ContextHelper._nullParameter;
            }

            return apiResult;
        }
    }
}
