/*
 * Receives BackupWizardEvent messages over a local named pipe and hands each one to
 * MessageRequested subscribers. Start launches the loop in DoListening. For each sender, the loop
 * creates a fresh single-instance, inbound, message-mode server, waits for a connection and
 * gathers the whole message. It then deserializes the message as a protobuf BackupWizardEventDto
 * and maps it to the model, and OnReceived raises the event. BackupWizardEventSource writes the
 * matching messages to the same pipe name.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Bridarix.Utils;
using RentaZo.ClientBackup.Logic.Mappers;
using RentaZo.ClientBackup.Logic.Models;
using ProtoBuf;

namespace RentaZo.ClientBackup.Logic.Utility;

public class BackupWizardEventListener
{
    public delegate void MessageReceivedEventHandler(BackupWizardEvent message);

    /// <summary>
    /// Handlers are invoked from the listening loop, not on the thread that called Start.
    /// </summary>
    public event MessageReceivedEventHandler MessageRequested;

    public const string BackupWizardPipeName = "BackupWizardPipe";

    /// <summary>
    /// Catches handler exceptions so that a failing subscriber only logs an error. Without this,
    /// the exception would reach DoListening's catch and stop the listener.
    /// </summary>
    private void OnReceived(BackupWizardEvent message)
    {
        try
        {
            MessageRequested?.Invoke(message);
        }
        catch (Exception ex)
        {
            Log.WriteError($"Error during processing message: {message.EventType}", ex);
        }
    }

    public void Start(CancellationToken token)
    {
        // DoListening is async void, so this thread only runs it up to its first await; the rest
        // continues on thread-pool threads.
        new Thread(_ => DoListening(token)) { IsBackground = true }.Start();
    }

    private NamedPipeServerStream CreateNamedPipeServerStream()
    {
        // The current user may read and write, and the network logon SID is denied all access,
        // which keeps clients connecting over the network off the pipe.
        var ps = new PipeSecurity();
        ps.AddAccessRule(new PipeAccessRule(
            WindowsIdentity.GetCurrent().User,
            PipeAccessRights.ReadWrite,
            AccessControlType.Allow));
        ps.AddAccessRule(new PipeAccessRule(
            new SecurityIdentifier(WellKnownSidType.NetworkSid, null),
            PipeAccessRights.FullControl,
            AccessControlType.Deny));

        // Only one server instance may exist at a time, so each pass disposes its server before
        // the next is created. Message mode is what lets IsMessageComplete mark where a message
        // ends.
        var server = new NamedPipeServerStream(
            BackupWizardPipeName,
            PipeDirection.In,
            1,
            PipeTransmissionMode.Message,
            PipeOptions.Asynchronous,
            0,
            0,
            ps);

        return server;
    }

    private async void DoListening(CancellationToken token)
    {
        try
        {
            while (true)
            {
                using (var server = CreateNamedPipeServerStream())
                {
                    await server.WaitForConnectionAsync();
                    // The token is checked only after a client connects. A cancelled listener
                    // keeps waiting until the next connection, then returns without reading it.
                    if (token.IsCancellationRequested)
                        return;

                    using (var memoryStream = new MemoryStream())
                    {
                        var buffer = new byte[4096];
                        // Reads in pieces of up to 4096 bytes until the current message is
                        // complete; a 10,000-byte message takes at least three reads.
                        do
                        {
                            var read = server.Read(buffer, 0, buffer.Length);
                            memoryStream.Write(buffer, 0, read);
                            buffer = new byte[buffer.Length];
                        } while (!server.IsMessageComplete);

                        // A connection that delivers no bytes raises no event.
                        if (memoryStream.Length > 0)
                        {
                            // Writing left the position at the end, so it is rewound before
                            // deserializing.
                            memoryStream.Position = 0;
                            OnReceived(BackupWizardEventMapper.ToModel(
                                Serializer.Deserialize<BackupWizardEventDto>(memoryStream)));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Failures in pipe setup, reading or deserialization end up here. The loop does not
            // restart, so no further messages arrive unless Start runs again.
            Log.WriteError("Couldn't receive messages from rentaZo client.", ex);
        }
    }
}
