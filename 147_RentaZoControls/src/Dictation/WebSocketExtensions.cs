/*
 * Turns WebSocketSharp's callback- and event-based send, connect and close into awaitable tasks.
 * Each method creates a TaskCompletionSource, subscribes temporary handlers that complete it,
 * starts the operation and returns the task. The finishing helpers unsubscribe those handlers, so
 * they don't fire on later connects or closes of the same socket. Since every completion uses a
 * TrySet method, only the first outcome counts.
 */
using System;
using System.Threading.Tasks;
using WebSocketSharp;

namespace RentaZo.Controls.Dictation
{
  public static class WebSocketExtensions
  {
    public static Task SendAsync(this WebSocket webSocket, string data)
    {
      var tcs = new TaskCompletionSource<bool>();

      try
      {
        // The completion callback supplies the send result; if SendAsync itself throws, the task
        // is faulted instead.
        webSocket.SendAsync(data, (result) => tcs.TrySetResult(result));
      }
      catch (Exception ex)
      {
        tcs.TrySetException(ex);
      }

      return tcs.Task;
    }

    public static Task CloseConnectionAsync(this WebSocket webSocket)
    {
      return webSocket.CloseConnectionAsync(CloseStatusCode.Normal);
    }

    public static async Task CloseConnectionAsync(this WebSocket webSocket, CloseStatusCode closeReason)
    {
      // Returns at once when the socket is already closing or closed, so the task doesn't wait for
      // a close event.
      if (webSocket != null && (webSocket.ReadyState == WebSocketState.Closed || webSocket.ReadyState == WebSocketState.Closing))
        return; // We're already closed/closing.

      var tcs = new TaskCompletionSource<bool>();

      EventHandler<CloseEventArgs> onClosedHandler = null;
      EventHandler<ErrorEventArgs> onErrorHandler = null;

      // The handlers are declared first and assigned afterwards, so each lambda can pass both
      // delegates to closingFinished for removal.
      onClosedHandler = (s, e) =>
      {
        closingFinished(webSocket, tcs, true, onClosedHandler, onErrorHandler);
      };

      onErrorHandler = (s, e) =>
      {
        closingFinished(webSocket, tcs, false, onClosedHandler, onErrorHandler, e.Exception);
      };

      try
      {
        webSocket.OnClose += onClosedHandler;
        webSocket.OnError += onErrorHandler;

        webSocket.CloseAsync(closeReason);
      }
      catch (Exception ex)
      {
        closingFinished(webSocket, tcs, false, onClosedHandler, onErrorHandler, ex);
      }

      await tcs.Task;
    }

    private static void closingFinished(WebSocket webSocket, TaskCompletionSource<bool> tcs, bool result, EventHandler<CloseEventArgs> onClosedHandler, EventHandler<ErrorEventArgs> onErrorHandler, Exception e = null)
    {
      webSocket.OnClose -= onClosedHandler;
      webSocket.OnError -= onErrorHandler;

      // When an exception is given, TrySetException completes the task first and the following
      // TrySetResult has no effect, so awaiting the task rethrows.
      if (e != null)
        tcs.TrySetException(e);

      tcs.TrySetResult(result);
    }

    public static Task<bool> StartConnectionAsync(this WebSocket webSocket)
    {
      var tcs = new TaskCompletionSource<bool>();

      EventHandler onOpenedHandler = null;
      EventHandler<ErrorEventArgs> onErrorHandler = null;
      EventHandler<CloseEventArgs> onCloseHandler = null;

      onOpenedHandler = (s, e) =>
      {
        connectionFinished(webSocket, tcs, true, onOpenedHandler, onErrorHandler, onCloseHandler);
      };

      onErrorHandler = (s, e) =>
      {
        connectionFinished(webSocket, tcs, false, onOpenedHandler, onErrorHandler, onCloseHandler, e.Exception);
      };

      // A close before the open counts as a failed connect and completes with false; an error
      // instead completes with its exception.
      onCloseHandler = (s, e) =>
      {
        connectionFinished(webSocket, tcs, false, onOpenedHandler, onErrorHandler, onCloseHandler);
      };

      try
      {
        webSocket.OnOpen += onOpenedHandler;
        webSocket.OnError += onErrorHandler;
        webSocket.OnClose += onCloseHandler;

        // ConnectAsync returns at once, and the result comes from whichever of the three events
        // fires first.
        webSocket.ConnectAsync();
      }
      catch (Exception ex)
      {
        connectionFinished(webSocket, tcs, false, onOpenedHandler, onErrorHandler, onCloseHandler, ex);
      }

      return tcs.Task;
    }

    private static void connectionFinished(WebSocket webSocket, TaskCompletionSource<bool> tcs, bool result, EventHandler onOpenedHandler, EventHandler<ErrorEventArgs> onErrorHandler, EventHandler<CloseEventArgs> onCloseHandler, Exception e = null)
    {
      webSocket.OnOpen -= onOpenedHandler;
      webSocket.OnError -= onErrorHandler;
      webSocket.OnClose -= onCloseHandler;

      if (e != null)
        tcs.TrySetException(e);

      tcs.TrySetResult(result);
    }
  }
}
