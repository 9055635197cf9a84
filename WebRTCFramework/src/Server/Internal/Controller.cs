/*
 * Abstract base that keeps one settable Context and reads its request, response and completion
 * flag through it, with two empty virtual hooks for subclasses.
 */
namespace WebRTCFramework.Server.Internal
{
    public abstract class Controller
    {
        private Context context;

        public Context Context
        {
            get
            {
                return context;
            }

            set
            {
                context = value;
            }
        }

        /// <summary>
        /// Request, Response and IsCompleted are not cached: each access reads the current Context,
        /// so they follow any later reassignment of it.
        /// </summary>
        public Request Request
        {
            get
            {
                return this.Context.Request;
            }
        }

        public Response Response
        {
            get
            {
                return this.Context.Response;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return this.Context.IsCompleted;
            }
        }

        public Controller(Context context)
        {
            this.Context = context;
        }

        /// <summary>
        /// Both hooks do nothing here, so an override needs no base call.
        /// </summary>
        public virtual void OnActionExecuting()
        {
        }

        public virtual void OnActionExecuted()
        {
        }
    }
}
