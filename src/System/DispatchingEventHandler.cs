/*
 * Extension methods that run an event's handlers through an ICallDispatcher instead of calling
 * them directly. The InvokeAsync forms hand the call to the dispatcher and return at once.
 * InvokeAsyncAwaitable returns the dispatcher's task so the caller can await the handlers. The
 * Invoke forms use the dispatcher's Invoke. With no subscribers, each method does nothing and
 * never touches the dispatcher.
 */
using System.Threading.Tasks;
using Sync.JALTALOR.Utils.Threading;

namespace System
{
	internal static class DispatchingEventHandler
	{   
	    public static void InvokeAsync(this EventHandler eventHandler, object sender, EventArgs e, ICallDispatcher cDispatcher)
	    {	        
	        if (eventHandler != null)
	        {
	            cDispatcher.InvokeAsync(() => eventHandler(sender, e));
	        }
	    }

	    public static void InvokeAsync<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
	    {
	        if (eventHandler != null)
	        {
	            cDispatcher.InvokeAsync(() => eventHandler(sender, e));
	        }
	    }

	    public static Task InvokeAsyncAwaitable<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
	    {
	        if (eventHandler != null)
	        {
	            return cDispatcher.InvokeAsync(() => eventHandler(sender, e));
	        }
			// With no subscribers there is nothing to await, so an already completed task is
			// returned.
			return Task.CompletedTask;
	    }


		public static void Invoke(this EventHandler eventHandler, object sender, EventArgs e, ICallDispatcher cDispatcher)
	    {	        
	        if (eventHandler != null)
	        {
	            cDispatcher.Invoke(() => eventHandler(sender, e));
	        }
	    }

	    public static void Invoke<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
	    {
	        if (eventHandler != null)
	        {
	            cDispatcher.Invoke(() => eventHandler(sender, e));
	        }
	    }		
	}
}
