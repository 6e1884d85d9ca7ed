/*
 * Serves one end of a local message-mode named pipe to an external preview tool and exchanges JSON
 * PipeCommand messages in both directions. A background task reads one complete message at a time,
 * deserializes it and dispatches it by command type. Failed validations get an invalid-request
 * reply, while accepted requests surface as events. Outgoing commands are written under a lock, so
 * replies from the reader and pushes from other threads never interleave. The expected order is
 * WaitForConnection, then ProcessClientThread to start reading, then Close to end.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
  internal class PreviewPipe
  {
    public event EventHandler<EventArgs> PipeClosed;
    public event EventHandler<RegistrationRequestParameters> RegistrationRequestReceived;
    public event EventHandler<ConnectionRequestParameters> ConnectionRequestReceived;
    public event EventHandler<ChangeRuntimeSettingsRequestParameters> ChangeContentRuntimeSettingsRequestReceived;
    public event EventHandler<ContentUpdateRequestFromPreviewToolParameters> ContentUpdateRequestReceived;
    public event EventHandler<ChangeHighlightRequestFromPreviewToolParameters> ChangeHighlightRequestReceived;
    public event EventHandler<PreviewPartIdUpdateRequestFromPreviewToolParameters> PreviewPartIdUpdateRequestReceived;

    /// <summary>
    /// Size of each read chunk; a longer message is assembled from several reads.
    /// </summary>
    private static readonly int BufferSize = 4096;
    private readonly object syncRoot = new object();

    /// <summary>
    /// Set once by the first successful negotiation; while it is non-empty, another
    /// negotiation-request is rejected.
    /// </summary>
    private string protocolToBeUsed = null;
    /// <summary>
    /// Guid.Empty means the client has no identity yet. The first registration, connection or other
    /// tool request fills it, and later requests must carry the same id.
    /// </summary>
    private Guid previewToolId = Guid.Empty;
    /// <summary>
    /// Nulled by Close, which the read loop checks so it stops rescheduling itself.
    /// </summary>
    private System.IO.Pipes.NamedPipeServerStream pipe;

    public PreviewPipe(string pipeName) 
    {
      // Allows the current user full control and denies the well-known network SID, so clients
      // connecting over the network are refused.
      var pipeSecurity = new PipeSecurity();
      pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.FullControl, AccessControlType.Allow));
      pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.NetworkSid, null), PipeAccessRights.FullControl, AccessControlType.Deny));

      // Message mode lets the reader find message boundaries with IsMessageComplete. The maximum
      // instance count lets another instance with this name be opened for each further client
      // while earlier ones stay connected.
      this.pipe = new System.IO.Pipes.NamedPipeServerStream(
        pipeName,
        PipeDirection.InOut,
        maxNumberOfServerInstances: NamedPipeServerStream.MaxAllowedServerInstances,
        PipeTransmissionMode.Message,
        PipeOptions.Asynchronous,
        0,
        0,
        pipeSecurity
      );
    }

    public Guid PreviewToolId => this.previewToolId;
    public string ProtocolToBeUsed => this.protocolToBeUsed;

    public void WaitForConnection()
    {
      this.pipe.WaitForConnection();
    }

    /// <summary>
    /// Serializes type and parameters as one PipeCommand, with enums written as names. The UTF-8
    /// bytes go out in a single Write, which in message mode forms one message.
    /// </summary>
    private void SendCommand(string commandType, object commandParameters)
    {
      lock (this.syncRoot)
      {
        var serializerSettings = new JsonSerializerSettings();
        serializerSettings.Converters.Add(new StringEnumConverter());

        var pipeCommand = new PipeCommand(commandType, commandParameters);
        string jsonText = JsonConvert.SerializeObject(pipeCommand, serializerSettings);
        byte[] bytes = Encoding.UTF8.GetBytes(jsonText);
        this.pipe.Write(bytes, 0, bytes.Length);
      }
    }

    /// <summary>
    /// Acknowledges the request that created the identity: registration-request for a new
    /// registration, otherwise connection-request.
    /// </summary>
    public void OnConnectionEstablished(bool newRegistration)
    {
      this.OnRequestAccepted(newRegistration ? "registration-request" : "connection-request");
    }

    /// <summary>
    /// Clearing the id lets the same client send a later registration or connection request, which
    /// the guards in processPipeCommand would otherwise reject.
    /// </summary>
    public void OnConnectionRefused(string commandType, string errorCode, string errorMessage)
    {
      this.previewToolId = Guid.Empty;
      this.OnRequestRefused(commandType, errorCode, errorMessage);
    }

    public void OnRequestAccepted(string commandType)
    {
      this.SendCommand("request-accepted", new RequestAcceptedParameters(commandType));
    }

    /// <summary>
    /// Unlike the other senders, an IOException from the write is logged and not rethrown, so a
    /// handler refusing on a broken pipe still returns normally.
    /// </summary>
    public void OnRequestRefused(string commandType, string errorCode, string errorMessage)
    {
      try
      {
        this.SendCommand("request-refused", new RequestRefusedParameters(commandType, errorCode, errorMessage));
      }
      catch (IOException e) { Bridarix.Utils.Log.WriteError("Operation execution failed.", e); }
    }

    public void UpdateContent(PreviewPart[] previewParts)
    {
      this.SendCommand("content-update-request-from-mq", new ContentUpdateRequestFromMQParameters(previewParts));
    }

    public void ChangeHighlight(PreviewPartWithFocusedRange[] activePreviewParts)
    {
      this.SendCommand("change-highlight-request-from-mq", new ChangeHighlightRequestFromMQParameters(activePreviewParts));
    }

    public void UpdatePreviewPartIds(string[] previewPartIds)
    {
      this.SendCommand("preview-part-id-update-request-from-mq", new PreviewPartIdUpdateRequestFromMQParameters(previewPartIds));
    }

    /// <summary>
    /// Fits ParameterizedThreadStart; the argument is ignored and the method returns once the first
    /// read task is queued, so the thread ends at once.
    /// </summary>
    public void ProcessClientThread(object o)
    {
      this.startReadingAsync();
    }

    /// <summary>
    /// WaitForPipeDrain blocks until the client has read everything written, so the last reply is
    /// not cut off. Nulling the field then stops the read loop from scheduling further reads.
    /// </summary>
    public void Close()
    {
      if (this.pipe.IsConnected)
      {
        this.pipe.WaitForPipeDrain();
      }

      this.pipe.Close();
      this.pipe.Dispose();
      this.pipe = null;
    }

    /// <summary>
    /// Each task reads exactly one message, handles it and only then queues the next task, so
    /// commands run strictly in arrival order on thread-pool threads.
    /// </summary>
    private void startReadingAsync()
    {
      Task.Factory.StartNew(() =>
      {
        // Local copy so a concurrent Close that nulls the field cannot cause a null dereference
        // below; a disposed stream throws ObjectDisposedException instead, which counts as closed.
        var pipe = this.pipe;
        if (pipe == null)
        {
          return;
        }
        byte[] buffer = new byte[PreviewPipe.BufferSize];
        var stringBuilder = new StringBuilder();
        // One decoder for the whole message keeps state across chunks, so a multi-byte UTF-8
        // character split between two reads still decodes correctly.
        var decoder = Encoding.UTF8.GetDecoder();
        // GetMaxCharCount(4096) is 4097: room for a full chunk of one-byte characters plus one
        // completed from bytes the decoder carried over.
        char[] chars = new char[Encoding.UTF8.GetMaxCharCount(PreviewPipe.BufferSize)];
        try
        {
          do
          {
            int bytesRead = pipe.Read(buffer, 0, PreviewPipe.BufferSize);
            if (bytesRead == 0)
            {
              this.PipeClosed?.Invoke(this, EventArgs.Empty);
              return;
            }
            int charCount = decoder.GetChars(buffer, 0, bytesRead, chars, 0);
            stringBuilder.Append(chars, 0, charCount);
          }
          while (!pipe.IsMessageComplete);
        }
        catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
        {
          // Read failures and a stream disposed by Close are reported like an orderly close, and
          // reading stops.
          this.PipeClosed?.Invoke(this, EventArgs.Empty);
          return;
        }

        PipeCommand pipeCommand = null;
        try
        {
          pipeCommand = JsonConvert.DeserializeObject<PipeCommand>(stringBuilder.ToString());
        }
        catch (Exception ex)
        {
          // No command is echoed because none could be parsed; reading continues with the next
          // message.
          this.SendCommand("invalid-request", new InvalidRequestParameters(null, "The command could not be deserialized."));
          Bridarix.Utils.Log.WriteError($"PreviewPipe: command could not be deserialized ({stringBuilder.ToString()})", ex);
        }

        if (pipeCommand != null)
        {
          this.processPipeCommand(pipeCommand);
        }

        // Checks the field rather than the local copy, so a Close during processing ends the loop
        // here.
        if (this.pipe != null)
        {
          this.startReadingAsync();
        }
      });
    }

    /// <summary>
    /// Registration and connection requests pass only while no tool id is known. Each of the four
    /// other tool requests adopts its id if none is known and is rejected when it differs from the
    /// known id.
    /// </summary>
    private void processPipeCommand(PipeCommand pipeCommand)
    {
      if (pipeCommand.CommandType == "negotiation-request")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out NegotiationRequestParameters negotiationRequestParameters))
        {
          if (!string.IsNullOrEmpty(this.protocolToBeUsed))
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The negotioation is already done."));
          }
          else if (negotiationRequestParameters.KnownProtocolVersions.Any(p =>p == "V1"))
          {
            // For example, a tool listing V2 and V1 gets V1; one listing only V2 receives a null
            // protocol and may negotiate again.
            this.protocolToBeUsed = "V1";
            this.SendCommand("negotiation-response", new NegotiationResponseParameters(this.protocolToBeUsed));
          }
          else
          {
            this.SendCommand("negotiation-response", new NegotiationResponseParameters(null));
          }
        }
      }
      else if (pipeCommand.CommandType == "registration-request")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out RegistrationRequestParameters registrationRequestParameters))
        {
          if (this.previewToolId != Guid.Empty)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool has already been connected on this pipe."));
          }
          else
          {
            // Set before raising the event so handlers can read PreviewToolId; a refusal through
            // OnConnectionRefused clears it again.
            this.previewToolId = registrationRequestParameters.PreviewToolId;
            this.RegistrationRequestReceived?.Invoke(this, registrationRequestParameters);
          }
        }
      }
      else if (pipeCommand.CommandType == "connection-request")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out ConnectionRequestParameters connectionRequestParameters))
        {
          if (this.previewToolId != Guid.Empty)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool has already been connected on this pipe."));
          }
          else
          {
            this.previewToolId = connectionRequestParameters.PreviewToolId;
            this.ConnectionRequestReceived?.Invoke(this, connectionRequestParameters);
          }
        }
      }
      else if (pipeCommand.CommandType == "change-runtime-settings-request")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out ChangeRuntimeSettingsRequestParameters changeContentRuntimeSettingsRequestParameters))
        {
          if (this.previewToolId == Guid.Empty)
          {
            // A tool may skip registration and connection; its first request of this kind fixes
            // the id for this pipe.
            this.previewToolId = changeContentRuntimeSettingsRequestParameters.PreviewToolId;
          }
          else if (this.previewToolId != changeContentRuntimeSettingsRequestParameters.PreviewToolId)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool id sent earlier is different from the preview tool id in the current request."));
            return;
          }

          this.ChangeContentRuntimeSettingsRequestReceived?.Invoke(this, changeContentRuntimeSettingsRequestParameters);
        }
      }
      else if (pipeCommand.CommandType == "content-update-request-from-preview-tool")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out ContentUpdateRequestFromPreviewToolParameters contentUpdateRequestFromPreviewToolParameters))
        {
          if (this.previewToolId == Guid.Empty)
          {
            this.previewToolId = contentUpdateRequestFromPreviewToolParameters.PreviewToolId;
          }
          else if (this.previewToolId != contentUpdateRequestFromPreviewToolParameters.PreviewToolId)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool id sent earlier is different from the preview tool id in the current request."));
            return;
          }

          this.ContentUpdateRequestReceived?.Invoke(this, contentUpdateRequestFromPreviewToolParameters);
        }
      }
      else if (pipeCommand.CommandType == "change-highlight-request-from-preview-tool")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out ChangeHighlightRequestFromPreviewToolParameters changeHighlightRequestFromPreviewToolParameters))
        {
          if (this.previewToolId == Guid.Empty)
          {
            this.previewToolId = changeHighlightRequestFromPreviewToolParameters.PreviewToolId;
          }
          else if (this.previewToolId != changeHighlightRequestFromPreviewToolParameters.PreviewToolId)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool id sent earlier is different from the preview tool id in the current request."));
            return;
          }

          this.ChangeHighlightRequestReceived?.Invoke(this, changeHighlightRequestFromPreviewToolParameters);
        }
      }
      else if (pipeCommand.CommandType == "preview-part-id-update-request-from-preview-tool")
      {
        if (this.tryDeserializeCommandParameters(pipeCommand, out PreviewPartIdUpdateRequestFromPreviewToolParameters p))
        {
          if (this.previewToolId == Guid.Empty)
          {
            this.previewToolId = p.PreviewToolId;
          }
          else if (this.previewToolId != p.PreviewToolId)
          {
            this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The preview tool id sent earlier is different from the preview tool id in the current request."));
            return;
          }

          this.PreviewPartIdUpdateRequestReceived?.Invoke(this, p);
        }
      }
      else
      {
        this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, "The command type is invalid."));
      }
    }

    /// <summary>
    /// Converts CommandParameters to T and checks it with IsValid. Parameters that are not a JSON
    /// object become null before ToObject, so they fail with an exception whose message is sent. On
    /// any failure it replies with invalid-request and returns false, so the caller does nothing
    /// more.
    /// </summary>
    private bool tryDeserializeCommandParameters<T>(PipeCommand pipeCommand, out T parameters) where T : IInputParameter
    {
      try
      {
        var value = ((JToken)(pipeCommand.CommandParameters as JObject)).ToObject<T>();
        if (value.IsValid(out string errorMessage))
        {
          parameters = value;
          return true;
        }
        this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, errorMessage));
      }
      catch (Exception ex)
      {
        this.SendCommand("invalid-request", new InvalidRequestParameters(pipeCommand, ex.Message));
      }
      parameters = default(T);
      return false;
    }
  }
}
