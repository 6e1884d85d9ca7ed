/*
 * Accepts preview tools over a named pipe on a dedicated listener thread and bridges their
 * requests to the preview tool manager. Each pass of the loop creates a pipe instance, waits for a
 * client and hands the instance to a new reader thread. The pipe's events come back here, where
 * registration, connection and the other tool requests become calls on previewToolManager. A
 * dictionary from tool id to pipe routes outbound content, highlight and id updates to the right
 * client. Both collections are guarded by syncRoot, and every event handler runs under it. Start
 * must precede Stop, and Stop blocks until the loop has finished.
 */
namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
  using System;
  using System.Collections.Generic;
  using System.Threading;

  internal class PreviewPipeManager
  {
    private readonly IPreviewToolManagerForWrappers previewToolManager;
    private readonly string pipeName;
    /// <summary>
    /// Every pipe created by the loop and not yet closed, including the one still waiting for a
    /// client; Stop closes them all through this list.
    /// </summary>
    private readonly List<PreviewPipe> previewPipes = new List<PreviewPipe>();
    /// <summary>
    /// Holds only pipes whose tool the manager accepted; each handler checks for the id before
    /// adding, so an id maps to at most one pipe.
    /// </summary>
    private readonly Dictionary<Guid, PreviewPipe> previewToolIdPreviewPipeMapping = new Dictionary<Guid, PreviewPipe>();
    private readonly object syncRoot = new object();

    /// <summary>
    /// Cleared by Stop, or by the loop itself when pipes are unsupported; the loop ends after its
    /// current pass.
    /// </summary>
    private bool running;
    private Thread runningThread;
    /// <summary>
    /// Signalled by the loop thread as it exits, so Stop can wait for it.
    /// </summary>
    private AutoResetEvent terminate = new AutoResetEvent(false);

    public PreviewPipeManager(IPreviewToolManagerForWrappers previewToolManager, string pipeName)
    {
      this.previewToolManager = previewToolManager;
      this.pipeName = pipeName;
    }

    /// <summary>
    /// Each iteration blocks inside processNextClient until a client connects or the waiting pipe
    /// is closed.
    /// </summary>
    private void loop()
    {
      while (this.running)
      {
        this.processNextClient();
      }
      this.terminate.Set();
    }

    public void Start()
    {
      // Set before the thread starts so the loop's first check passes.
      this.running = true;
      this.runningThread = new Thread(this.loop);
      this.runningThread.Start();
    }

    /// <summary>
    /// Under the lock it clears running and closes every pipe, which also makes the loop's pending
    /// WaitForConnection throw. The collections are cleared only after the loop has exited, so the
    /// loop can no longer add to them.
    /// </summary>
    public void Stop()
    {
      if (!this.running)
      {
        return;
      }

      lock (this.syncRoot)
      {
        this.running = false;
        foreach (var previewPipe in this.previewPipes)
        {
          this.detachPipe(previewPipe);
        }
      }

      // wait until the main loop stops and set the AutoResetEvent
      this.terminate.WaitOne();

      lock (this.syncRoot)
      {
        this.previewPipes.Clear();
        this.previewToolIdPreviewPipeMapping.Clear();
      }
    }

    /// <summary>
    /// A tool id with no mapped pipe is ignored silently, as in the three senders below.
    /// </summary>
    public void OnConnectionEstablished(Guid previewToolId, bool newRegistration)
    {
      lock (this.syncRoot)
      {
        if (this.previewToolIdPreviewPipeMapping.TryGetValue(previewToolId, out var pipe))
        {
          pipe.OnConnectionEstablished(newRegistration);
        }
      }
    }

    public void UpdateContent(Guid previewToolId, PreviewPart[] previewParts)
    {
      lock (this.syncRoot)
      {
        if (this.previewToolIdPreviewPipeMapping.TryGetValue(previewToolId, out var pipe))
        {
          pipe.UpdateContent(previewParts);
        }
      }
    }

    public void ChangeHighlight(Guid previewToolId, PreviewPartWithFocusedRange[] activePreviewParts)
    {
      lock (this.syncRoot)
      {
        if (this.previewToolIdPreviewPipeMapping.TryGetValue(previewToolId, out var pipe))
        {
          pipe.ChangeHighlight(activePreviewParts);
        }
      }
    }

    public void UpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds)
    {
      lock (this.syncRoot)
      {
        if (this.previewToolIdPreviewPipeMapping.TryGetValue(previewToolId, out var pipe))
        {
          pipe.UpdatePreviewPartIds(previewPartIds);
        }
      }
    }

    private void processNextClient()
    {
      // Any failure other than PlatformNotSupportedException, including one rethrown from
      // WaitForConnection, is swallowed, and while running the loop tries again with a new pipe.
      try
      {
        var pipe = new PreviewPipe(this.pipeName);
        pipe.RegistrationRequestReceived += this.onRegistrationRequestReceived;
        pipe.ConnectionRequestReceived += this.onConnectionRequestReceived;
        pipe.ChangeContentRuntimeSettingsRequestReceived += this.onChangeRuntimeSettingsRequestReceived;
        pipe.ContentUpdateRequestReceived += this.onContentUpdateRequestReceived;
        pipe.ChangeHighlightRequestReceived += this.onChangeHighlightRequestReceived;
        pipe.PreviewPartIdUpdateRequestReceived += this.onPreviewPartIdUpdateRequestReceived;
        pipe.PipeClosed += this.onPipeClosed;
        // The running check under the lock means a pipe created just as Stop begins is closed at
        // once instead of being left untracked.
        lock (this.syncRoot)
        {
          if (!this.running)
          {
            this.detachPipe(pipe);
            return;
          }

          this.previewPipes.Add(pipe);
        }

        try
        {
          // Blocks this thread. If Stop closes the pipe meanwhile, the call throws, the pipe is
          // dropped and the exception ends this pass.
          pipe.WaitForConnection();
        }
        catch
        {
          lock (this.syncRoot)
          {
            this.previewPipes.Remove(pipe);
          }

          this.detachPipe(pipe);
          throw;
        }

        // Reading runs off the loop thread, so the loop can return and open the next instance for
        // another client right away.
        var readerThread = new Thread(pipe.ProcessClientThread);
        readerThread.Start();
      }
      catch (PlatformNotSupportedException ex)
      {
        // No message-mode pipe on this platform (Mono): no tool can ever connect, so the loop ends rather than spin.
        Bridarix.Utils.Log.WriteWarning("Preview pipe unavailable on this platform", ex);
        this.running = false;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Handlers are removed before closing, so a PipeClosed raised when the reader's pending read
    /// fails after Close no longer reaches this manager.
    /// </summary>
    private void detachPipe(PreviewPipe pipe)
    {
      pipe.RegistrationRequestReceived -= this.onRegistrationRequestReceived;
      pipe.ConnectionRequestReceived -= this.onConnectionRequestReceived;
      pipe.ChangeContentRuntimeSettingsRequestReceived -= this.onChangeRuntimeSettingsRequestReceived;
      pipe.ContentUpdateRequestReceived -= this.onContentUpdateRequestReceived;
      pipe.ChangeHighlightRequestReceived -= this.onChangeHighlightRequestReceived;
      pipe.PreviewPartIdUpdateRequestReceived -= this.onPreviewPartIdUpdateRequestReceived;
      pipe.PipeClosed -= this.onPipeClosed;
      pipe.Close();
    }

    /// <summary>
    /// Runs on the pipe's reader task. It removes the pipe from both collections and tells the tool
    /// manager the tool is gone. A pipe that never obtained a tool id passes Guid.Empty to both
    /// Remove and Disconnect.
    /// </summary>
    private void onPipeClosed(object sender, EventArgs e)
    {
      lock (this.syncRoot)
      {
        var pipe = (PreviewPipe)sender;
        this.detachPipe(pipe);
        this.previewPipes.Remove(pipe);
        this.previewToolIdPreviewPipeMapping.Remove(pipe.PreviewToolId);

        this.previewToolManager.Disconnect(pipe.PreviewToolId);
      }
    }

    /// <summary>
    /// A duplicate id is refused before the manager is asked. Otherwise the pipe is mapped only
    /// when Register returns true. No request-accepted is sent here; that reply goes out when
    /// OnConnectionEstablished is called for the id.
    /// </summary>
    private void onRegistrationRequestReceived(object sender, RegistrationRequestParameters registrationRequest)
    {
      lock (this.syncRoot)
      {
        var pipe = (PreviewPipe)sender;
        if (this.previewToolIdPreviewPipeMapping.ContainsKey(registrationRequest.PreviewToolId))
        {
          pipe.OnConnectionRefused("registration-request", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
          return;
        }

        // ContentComplexity is folded to two levels before the cast: 0 stays 0 and any other
        // value, for example 2, becomes 1.
        var previewToolRegistrationRequest = new PreviewToolRegistrationRequest(
          registrationRequest.PreviewToolId,
          registrationRequest.PreviewToolName,
          registrationRequest.PreviewToolDescription,
          registrationRequest.AutoStartupCommand,
          registrationRequest.PreviewPartIdRegex,
          registrationRequest.RequiresWebPreviewBaseUrl,
          (ExternalPreview.ContentComplexityLevel)((int)registrationRequest.ContentComplexity == 0 ? 0 : 1),
          registrationRequest.RequiredProperties
        );

        try
        {
          if (this.previewToolManager.Register(previewToolRegistrationRequest, ProtocolWrapperTypes.NamedPipe))
          {
            this.previewToolIdPreviewPipeMapping.Add(
              registrationRequest.PreviewToolId,
              pipe
            );
          }
          else
          {
            pipe.OnConnectionRefused("registration-request", "registration-request-refused", "Registration request has been refused from the rentaZo client or the preview tool has been disabled.");
          }
        }
        catch (PreviewToolAlreadyConnectedException)
        {
          // A clash found by the manager rather than by the dictionary check gets the same refusal
          // code.
          pipe.OnConnectionRefused("registration-request", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
        }
      }
    }

    /// <summary>
    /// Same flow as registration, but using Connect for a tool the manager already knows;
    /// acceptance again waits for OnConnectionEstablished.
    /// </summary>
    private void onConnectionRequestReceived(object sender, ConnectionRequestParameters connectionRequest)
    {
      lock (this.syncRoot)
      {
        var pipe = (PreviewPipe)sender;
        if (this.previewToolIdPreviewPipeMapping.ContainsKey(connectionRequest.PreviewToolId))
        {
          pipe.OnConnectionRefused("connection-request", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
          return;
        }

        try
        {
          if (this.previewToolManager.Connect(connectionRequest.PreviewToolId, ProtocolWrapperTypes.NamedPipe))
          {
            this.previewToolIdPreviewPipeMapping.Add(
              connectionRequest.PreviewToolId,
              pipe
            );
          }
          else
          {
            pipe.OnConnectionRefused("connection-request", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
          }
        }
        catch (PreviewToolAlreadyConnectedException)
        {
          pipe.OnConnectionRefused("connection-request", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
        }
      }
    }

    /// <summary>
    /// A tool not yet mapped is connected implicitly, so it may send this request without a prior
    /// connection-request; a refused implicit connection ends the handler. Then the settings go to
    /// the manager, using the same two-level complexity fold, and request-accepted or
    /// request-refused is sent.
    /// </summary>
    private void onChangeRuntimeSettingsRequestReceived(object sender, ChangeRuntimeSettingsRequestParameters changeRuntimeSettingsRequest)
    {
      var pipe = (PreviewPipe)sender;
      lock (this.syncRoot)
      {
        if (!this.previewToolIdPreviewPipeMapping.ContainsKey(changeRuntimeSettingsRequest.PreviewToolId))
        {
          try
          {
            if (this.previewToolManager.Connect(changeRuntimeSettingsRequest.PreviewToolId, ProtocolWrapperTypes.NamedPipe))
            {
              this.previewToolIdPreviewPipeMapping.Add(
                changeRuntimeSettingsRequest.PreviewToolId,
                pipe
              );
            }
            else
            {
              // OnConnectionRefused clears the pipe's tool id, so the next request on this pipe
              // may carry any id again.
              pipe.OnConnectionRefused("change-runtime-settings-request", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
              return;
            }
          }
          catch (PreviewToolAlreadyConnectedException)
          {
            pipe.OnConnectionRefused("change-runtime-settings-request", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
            return;
          }
        }

        try
        {
          this.previewToolManager.ChangeRuntimeSettings(
            changeRuntimeSettingsRequest.PreviewToolId,
            new PreviewToolChangeRuntimeSettingsRequest(
              (ExternalPreview.ContentComplexityLevel)((int)changeRuntimeSettingsRequest.ContentComplexity == 0 ? 0 : 1),
              changeRuntimeSettingsRequest.RequiredProperties
            )
          );
          pipe.OnRequestAccepted("change-runtime-settings-request");
        }
        catch (PreviewToolNotRegisteredOrDisabledException)
        {
          // OnRequestRefused keeps the pipe's tool id and mapping, unlike the connection refusals
          // above.
          pipe.OnRequestRefused("change-runtime-settings-request", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
        }
      }
    }

    /// <summary>
    /// Same implicit-connect flow. The manager call uses pipe.PreviewToolId, which the pipe has
    /// already checked equals the request's id.
    /// </summary>
    private void onContentUpdateRequestReceived(object sender, ContentUpdateRequestFromPreviewToolParameters contentUpdateRequest)
    {
      var pipe = (PreviewPipe)sender;
      lock (this.syncRoot)
      {
        if (!this.previewToolIdPreviewPipeMapping.ContainsKey(contentUpdateRequest.PreviewToolId))
        {
          try
          {
            if (this.previewToolManager.Connect(contentUpdateRequest.PreviewToolId, ProtocolWrapperTypes.NamedPipe))
            {
              this.previewToolIdPreviewPipeMapping.Add(
                contentUpdateRequest.PreviewToolId,
                pipe
              );
            }
            else
            {
              pipe.OnConnectionRefused("content-update-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
              return;
            }
          }
          catch (PreviewToolAlreadyConnectedException)
          {
            pipe.OnConnectionRefused("content-update-request-from-preview-tool", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
            return;
          }
        }

        try
        {
          this.previewToolManager.RequestContentUpdate(
            pipe.PreviewToolId,
            contentUpdateRequest.PreviewPartIds,
            contentUpdateRequest.TargetLangCodes
          );
          pipe.OnRequestAccepted("content-update-request-from-preview-tool");
        }
        catch (PreviewToolNotRegisteredOrDisabledException)
        {
          pipe.OnRequestRefused("content-update-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
        }
      }
    }

    /// <summary>
    /// Same flow. Focused ranges are copied into ExternalPreview.FocusedRange by start index and
    /// length, and a missing range stays null.
    /// </summary>
    private void onChangeHighlightRequestReceived(object sender, ChangeHighlightRequestFromPreviewToolParameters changeHighlightRequest)
    {
      var pipe = (PreviewPipe)sender;
      lock (this.syncRoot)
      {
        if (!this.previewToolIdPreviewPipeMapping.ContainsKey(changeHighlightRequest.PreviewToolId))
        {
          try
          {
            if (this.previewToolManager.Connect(changeHighlightRequest.PreviewToolId, ProtocolWrapperTypes.NamedPipe))
            {
              this.previewToolIdPreviewPipeMapping.Add(
                changeHighlightRequest.PreviewToolId,
                pipe
              );
            }
            else
            {
              pipe.OnConnectionRefused("change-highlight-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
              return;
            }
          }
          catch (PreviewToolAlreadyConnectedException)
          {
            pipe.OnConnectionRefused("change-highlight-request-from-preview-tool", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
            return;
          }
        }

        try
        {
          this.previewToolManager.ChangeHighlightInRentaZo(
            pipe.PreviewToolId,
            new PreviewToolChangeHighlightRequest(
              changeHighlightRequest.PreviewPartId,
              changeHighlightRequest.SourceLangCode,
              changeHighlightRequest.TargetLangCode,
              changeHighlightRequest.SourceContent,
              changeHighlightRequest.TargetContent,
              changeHighlightRequest.SourceFocusedRange == null ? null : new ExternalPreview.FocusedRange(
                changeHighlightRequest.SourceFocusedRange.StartIndex,
                changeHighlightRequest.SourceFocusedRange.Length
              ),
              changeHighlightRequest.TargetFocusedRange == null ? null : new ExternalPreview.FocusedRange(
                changeHighlightRequest.TargetFocusedRange.StartIndex,
                changeHighlightRequest.TargetFocusedRange.Length
              )
            )
          );
          pipe.OnRequestAccepted("change-highlight-request-from-preview-tool");
        }
        catch (PreviewToolNotRegisteredOrDisabledException)
        {
          pipe.OnRequestRefused("change-highlight-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
        }
      }
    }

    /// <summary>
    /// Same implicit-connect flow; only the tool id is passed on to RequestPreviewPartIdUpdate.
    /// </summary>
    private void onPreviewPartIdUpdateRequestReceived(object sender, PreviewPartIdUpdateRequestFromPreviewToolParameters previewPartIdUpdateRequest)
    {
      var pipe = (PreviewPipe)sender;
      lock (this.syncRoot)
      {
        if (!this.previewToolIdPreviewPipeMapping.ContainsKey(previewPartIdUpdateRequest.PreviewToolId))
        {
          try
          {
            if (this.previewToolManager.Connect(previewPartIdUpdateRequest.PreviewToolId, ProtocolWrapperTypes.NamedPipe))
            {
              this.previewToolIdPreviewPipeMapping.Add(
                previewPartIdUpdateRequest.PreviewToolId,
                pipe
              );
            }
            else
            {
              pipe.OnConnectionRefused("preview-part-id-update-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
              return;
            }
          }
          catch (PreviewToolAlreadyConnectedException)
          {
            pipe.OnConnectionRefused("preview-part-id-update-request-from-preview-tool", "preview-tool-already-connected-with-this-id", "Preview tool with the same id has already been connected.");
            return;
          }
        }

        try
        {
          this.previewToolManager.RequestPreviewPartIdUpdate(pipe.PreviewToolId);
          pipe.OnRequestAccepted("preview-part-id-update-request-from-preview-tool");
        }
        catch (PreviewToolNotRegisteredOrDisabledException)
        {
          pipe.OnRequestRefused("preview-part-id-update-request-from-preview-tool", "no-enabled-preview-tool-with-this-id", "There is no enabled preview tool with this id in rentaZo.");
        }
      }
    }
  }
}
