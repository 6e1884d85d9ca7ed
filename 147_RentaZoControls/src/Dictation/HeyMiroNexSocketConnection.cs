/*
 * Wraps a WebSocketSharp client pointed at the proxy URL from the HeyRentaZo.ProxyUrl app setting.
 * It sends HeyRentaZoMessage objects as JSON and passes received messages and connection status
 * changes to one registered callback. The constructor creates the socket and wires its handlers,
 * but the socket connects lazily: SendMessageAsync opens it on first use through ensureConnection.
 * Incoming text frames are deserialized and forwarded, and empty or unparsable ones close the
 * connection with an invalid-data code. The async send and close paths log their failures as
 * warnings and don't rethrow, so status reaches callers only through the callback.
 */
using System;
using System.Threading.Tasks;
using System.Threading.Tasks;
using System.Configuration;
using Newtonsoft.Json;

using WebSocketSharp;
using RentaZo.Controls.Dictation.Messages;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Common;

namespace RentaZo.Controls.Dictation
{
  public class HeyMiroNexSocketConnection : IHeyMiroNexSocketConnection, IDisposable
  {
    private WebSocket webSocket; // Not readonly, set to null in Dispose()
    private readonly string url;
    private readonly JsonSerializerSettings jsonSerializerSettings;

    /// <summary>
    /// Only one callback is held, and a later RegisterCallback replaces the earlier one; while it
    /// is null, status changes and messages are dropped.
    /// </summary>
    private IHeyMiroNexSocketCallback callback;


    public HeyMiroNexSocketConnection()
    {
      url = ConfigurationManager.AppSettings["HeyRentaZo.ProxyUrl"];

      webSocket = new WebSocket(url);
      // The |= adds TLS 1.2 to the protocols already enabled instead of replacing them.
      webSocket.SslConfiguration.EnabledSslProtocols |= System.Security.Authentication.SslProtocols.Tls12;
      webSocket.OnMessage += webSocket_OnMessage;

      webSocket.OnError += webSocket_OnError;
      webSocket.OnClose += webSocket_OnClose;
      webSocket.OnOpen += webSocket_OnOpen;

      jsonSerializerSettings = new JsonSerializerSettings();
      // With this converter, enums in outgoing messages are written by name rather than by number.
      jsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public void RegisterCallback(IHeyMiroNexSocketCallback callback)
    {
      this.callback = callback;
    }

    /// <summary>
    /// Maps the reason to a close code through closeAsync; any exception, including the one thrown
    /// for an unmapped reason, is logged and not rethrown.
    /// </summary>
    public async Task CloseAsync(SocketCloseReason closeReason)
    {
      try
      {
        await closeAsync(closeReason);
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteWarning("Failed to close Hey rentaZo websocket connection.", ex);

        // No need for external error handling here, this is on close anyway and connection is dead.
      }
    }

    public async Task SendMessageAsync(HeyRentaZoMessage message)
    {
      try
      {
        // Connects on demand; if the connection can't be opened, the message is dropped without
        // raising anything.
        var connectionSucceeded = await ensureConnection();
        if (!connectionSucceeded)
          return;

        var data = serializeMessage(message);
        await webSocket.SendAsync(data);
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteWarning($"Failed to send Hey rentaZo message ({message.MessageType}).", ex);

        // No need for external error handling here, message send failed.
      }
    }

    private string serializeMessage(HeyRentaZoMessage message)
    {
      return JsonConvert.SerializeObject(message, jsonSerializerSettings);
    }

    private async Task<bool> ensureConnection()
    {
      // The socket is reused only when it is both alive and reported Open; any other state, for
      // example Closed after the server hung up, starts a fresh connect on the same WebSocket
      // instance.
      if (webSocket != null && webSocket.IsAlive && webSocket.ReadyState == WebSocketState.Open)
        return true; // Socket is there already.

      try
      {
        // Connecting is reported before the attempt; Connected comes later from webSocket_OnOpen,
        // and an attempt that throws reports Disconnected below.
        onConnectionChanged(HeyRentaZoConnectionStatus.Connecting);

        var connectionResult = await webSocket.StartConnectionAsync();
        return connectionResult;
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteWarning("Failed to connect Hey rentaZo proxy.", ex);
        onConnectionChanged(HeyRentaZoConnectionStatus.Disconnected);

        return false;
      }
    }

    private void onConnectionChanged(HeyRentaZoConnectionStatus status)
    {
      callback?.ConnectionStatusChanged(status);
    }

    private void webSocket_OnError(object sender, ErrorEventArgs e)
    {
      Bridarix.Utils.Log.WriteError("Error in connection with Hey rentaZo.", e.Exception);
      // Reports whatever state the socket is in now instead of assuming the error closed it.
      sendCurrentConnectionStatus();
    }

    /// <summary>
    /// This is async void because it is an event handler. Exceptions thrown by the callback's
    /// MessageReceived land in the same catch as parse errors, so a failing handler also closes the
    /// connection as InvalidMessage.
    /// </summary>
    private async void webSocket_OnMessage(object sender, MessageEventArgs e)
    {
      // Binary frames are ignored.
      if (!e.IsText)
        return;

      if (string.IsNullOrEmpty(e.Data))
      {
        Bridarix.Utils.Log.WriteError("Empty message received.");
        await CloseAsync(SocketCloseReason.InvalidMessage);
        return;
      }

      HeyRentaZoMessage message = null;

      try
      {
        message = Newtonsoft.Json.JsonConvert.DeserializeObject<HeyRentaZoMessage>(e.Data);
        onMessageReceived(message);
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteError("Error occurred during the deserialization of the message.", ex);
        await CloseAsync(SocketCloseReason.InvalidMessage);
      }
    }

    private void sendCurrentConnectionStatus()
    {
      var status = HeyRentaZoConnectionStatus.Disconnected;
      // A ReadyState not listed below keeps the Disconnected default.
      switch (webSocket.ReadyState)
      {
        case WebSocketState.Connecting:
          status = HeyRentaZoConnectionStatus.Connecting;
          break;

        case WebSocketState.Open:
          status = HeyRentaZoConnectionStatus.Connected;
          break;

        case WebSocketState.Closing:
        case WebSocketState.Closed:
          status = HeyRentaZoConnectionStatus.Disconnected;
          break;
      }

      onConnectionChanged(status);
    }

    private void onMessageReceived(HeyRentaZoMessage message)
    {
      callback?.MessageReceived(message);
    }

    private void webSocket_OnOpen(object sender, EventArgs e)
    {
      onConnectionChanged(HeyRentaZoConnectionStatus.Connected);
    }

    private void webSocket_OnClose(object sender, CloseEventArgs e)
    {
      onConnectionChanged(HeyRentaZoConnectionStatus.Disconnected);
    }

    private async Task closeAsync(SocketCloseReason closeReason)
    {
      CloseStatusCode closeCode = CloseStatusCode.Normal;

      // Normal and KickOutByConnectionManager both close with code Normal; any reason without a
      // case throws, and CloseAsync logs that exception.
      switch (closeReason)
      {
        case SocketCloseReason.Normal:
        case SocketCloseReason.KickOutByConnectionManager:
          closeCode = CloseStatusCode.Normal;
          break;

        case SocketCloseReason.PolicyViolation:
          closeCode = CloseStatusCode.PolicyViolation;
          break;

        case SocketCloseReason.InvalidMessage:
          closeCode = CloseStatusCode.InvalidData;
          break;

        default:
          throw new Exception("Unexpected case.");
      }

      // CloseConnectionAsync returns at once if the socket is already closing or closed.
      await webSocket.CloseConnectionAsync(closeCode);
    }

    public void Dispose() // From IDisposable
    {
      if (webSocket != null)
      {
        try
        {
          ((IDisposable)webSocket).Dispose();
          // Clearing the field makes later Dispose calls do nothing.
          webSocket = null;
        }
        catch { }
      }
    }

    /// <summary>
    /// Send message synchronously from the current thread.
    /// Required for shutdown scenario, for async version use SendMessageAsync.
    /// </summary>
    public void SendMessage(HeyRentaZoMessage message)
    {
      var data = serializeMessage(message);
      // Unlike SendMessageAsync, this neither connects first nor catches errors.
      webSocket.Send(data);
    }
  }
}
