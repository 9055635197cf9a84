/*
 * Server controller with one method marked as an action, ScreenRecordList, which always sets the
 * response result to a success wrapping an empty string list.
 */
using System;
using System.Collections.Generic;
using WebRTCFramework.Server.Internal;

namespace WebRTCFramework.Server.Controller
{
    public class VideoController : WebRTCFramework.Server.Internal.Controller
    {
        public VideoController(Context context) : base(context)
        {
        }

        [Action]
        public void ScreenRecordList() {
            Response.Result = Result<object>.Success(new List<String>());
        }
    }
}
