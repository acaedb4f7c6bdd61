/*
 * Helpers that classify network exceptions as connection failures, turn HTTP request failures into
 * short colon-separated diagnostic strings, and run event handlers through an ICallDispatcher.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sync.JALTALOR;
using Sync.JALTALOR.Utils;
using Sync.JALTALOR.Utils.Threading;

namespace System
{
  public static class HttpServiceExceptionExtension
  {
    public static bool IsCantConnectToServerError(this Exception exception)
    {
      // Walks the InnerException chain. A WebException that is neither a DNS nor a connect failure
      // lets the walk go on. A SocketException or AggregateException ends it: the first by
      // checking for a refused connection, the second by checking each inner exception
      // recursively. Example: an HttpRequestException wrapping a refused SocketException gives
      // true.
      while (exception != null)
      {
        if (exception is WebException webException)
        {
          if (IsDnsError(webException) || webException.Status == WebExceptionStatus.ConnectFailure)
            return true;
        }
        else if (exception is SocketException socketException)
        {
          return socketException.SocketErrorCode == SocketError.ConnectionRefused;
        }
        else if (exception is AggregateException aggregateException)
        {
          return aggregateException.InnerExceptions.Any(x => IsCantConnectToServerError(x));
        }

        exception = exception.InnerException;
      }

      return false;
    }

    public static bool IsDnsError(WebException webException)
    {
      // Failing to resolve a proxy's name counts as a DNS error, the same as failing on the target
      // host.
      return webException.Status == WebExceptionStatus.NameResolutionFailure ||
             webException.Status == WebExceptionStatus.ProxyNameResolutionFailure;
    }

    public enum ErrorCodeSource
    {
      WebExceptionHTTP = 5,
      WebException = 6,
      SocketException = 7,
      Win32Exception = 8,
      HResult = 9
    }

    public static string GetErrorDescription(this Sync.JALTALOR.Services.GeneralClient.HttpServiceException ex)
    {
      // Only an HttpRequestException inner gets the detailed description. Otherwise the text is
      // built by concatenation, where a null inner yields empty segments, for example
      // "msg:HttpServiceException:::Not recognized HttpServiceException".
      if (ex.InnerException is HttpRequestException httpRequestException)
        return httpRequestException.GetErrorDescription();

      return ex.Message + ":" + ex.GetType().Name + ":" + ex.InnerException?.Message + ":" +
             ex.InnerException?.GetType().Name + ":Not recognized HttpServiceException";
    }

    public static string GetErrorDescription(this HttpRequestException ex)
    {
      // The checks run in order, and the first match wins: an HTTP status such as
      // "NotFound:WebException_StatusCode", then the WebException status, socket and Win32 error
      // codes, the HResult, and finally a fallback.
      if (ex.InnerException is WebException webException)
      {
        if (webException.Response is HttpWebResponse response)
        {
          return response.StatusCode + ":WebException_StatusCode";
        }
      }

      // Reached for a WebException only when it carries no HttpWebResponse, for example
      // "ConnectFailure:WebException_Status".
      if (ex.InnerException is WebException webException2)
      {
        return webException2.Status + ":WebException_Status";
      }
      else if (ex.InnerException is SocketException socketException)
      {
        return string.Format("{0}:SocketException", (object) socketException.ErrorCode);
      }
      else if (ex.InnerException is System.ComponentModel.Win32Exception win32Exception)
      {
        return string.Format("{0}:Win32Exception", (object) win32Exception.ErrorCode);
      }

      // The HResult is written as eight uppercase hex digits; for example 1 formats as
      // "0x00000001".
      if (ex.HResult != 0)
        return string.Format("0x{0:X8}:HResult:{1}:{2}:{3}:{4}", 
                             (object) ex.HResult, ex.Message,
                             ex.GetType().Name, ex.InnerException?.Message, 
                             ex.InnerException?.GetType().Name);

      return ex.Message + ":" + ex.GetType().Name + ":" + ex.InnerException?.Message + ":" +
             ex.InnerException?.GetType().Name + ":Not recognized HttpRequestException";
    }
  }

  /// <summary>
  /// Each method does nothing when the handler has no subscribers. The handler delegate is captured
  /// at call time, so subscriptions added or removed later do not affect a dispatched call.
  /// </summary>
  internal static class  DispatchingEventHandler
  {
    public static void InvokeAsync(this EventHandler eventHandler, object sender, EventArgs e, ICallDispatcher cDispatcher)
    {
      if (eventHandler != null) cDispatcher.InvokeAsync(() => eventHandler.Invoke(sender, e));
    }

    public static void InvokeAsync<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
    {
      if (eventHandler != null) cDispatcher.InvokeAsync(() => eventHandler.Invoke(sender, e));
    }

    public static Task InvokeAsyncAwaitable<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
    {
      // Callers that need to know when handlers have finished can await the dispatcher's task.
      // With no subscribers, an already completed task is returned.
      return eventHandler != null ? 
             cDispatcher.InvokeAsync(() => eventHandler.Invoke(sender, e)) : 
             Task.CompletedTask;
    }

    public static void Invoke(this EventHandler eventHandler, object sender, EventArgs e, ICallDispatcher cDispatcher)
    {
      // Unlike InvokeAsync, this goes through the dispatcher's Invoke rather than its InvokeAsync.
      if (eventHandler != null) cDispatcher.Invoke(() => eventHandler.Invoke(sender, e));
    }

    public static void Invoke<T>(this EventHandler<T> eventHandler, object sender, T e, ICallDispatcher cDispatcher)
    {
      if (eventHandler != null) cDispatcher.Invoke(() => eventHandler.Invoke(sender, e));
    }
  }
}
