/*
 * Exchanges protobuf-net messages with another process over a pair of named pipes, one pipe for
 * each direction. The base class runs a background thread that reads each whole pipe message,
 * deserializes it to MessageIn and raises MessageReceived. It also serializes each MessageOut into
 * a single pipe write. The client connects to two pipe names it is given. The server creates names
 * unique to each launch, starts a child process with those names as arguments, creates the server
 * ends and waits for the child to connect. initialize must run before listening or sending,
 * because both use the pipe fields. Stop closes both pipes, and the server's Stop also kills the
 * child; Stop runs again when the listener loop ends or the child exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using ProtoBuf;

namespace RentaZo.Common
{
    public abstract class NamedPipeBase<MessageIn, MessageOut> where MessageIn : class where MessageOut : class
    {
        /// <summary>
        /// Handlers run synchronously on the listener thread, once for each message that
        /// deserializes.
        /// </summary>
        public delegate void MessageReceivedEventHandler(MessageIn message);
        public event MessageReceivedEventHandler MessageReceived;

        protected PipeStream pipeIn;
        protected PipeStream pipeOut;
        /// <summary>
        /// The listener loop checks this flag after each read attempt; Stop clears it.
        /// </summary>
        protected bool isRunning;

        /// <summary>
        /// Called from the listener thread's finally block and from callers, so it can run more
        /// than once; each field is taken and cleared before its pipe is closed.
        /// </summary>
        public virtual void Stop()
        {
            isRunning = false;
            // Closing the pipe makes a blocked Read fail; readMessage turns that into null, and
            // the loop then sees isRunning false and exits.
            var pipeInToClose = Interlocked.Exchange(ref pipeIn, null);
            if (pipeInToClose != null)
            {
                pipeInToClose.Close();
                pipeInToClose.Dispose();
            }

            var pipeOutToClose = Interlocked.Exchange(ref pipeOut, null);
            if (pipeOutToClose != null)
            {
                pipeOutToClose.Close();
                pipeOutToClose.Dispose();
            }
        }

        /// <summary>
        /// Fills the pipe fields that readMessage, sendMessage and Stop use. Every path that reads
        /// or writes needs this call first.
        /// </summary>
        protected void initialize(PipeStream pipeIn, PipeStream pipeOut)
        {
            this.pipeIn = pipeIn;
            this.pipeOut = pipeOut;
        }

        protected void startListening()
        {
            // A background thread does not keep the process alive once the foreground threads end.
            Thread thread = new Thread(doListening);
            thread.IsBackground = true;
            thread.Start();
        }

        void doListening()
        {
            try
            {
                isRunning = true;
                while (isRunning)
                {
                    MessageIn message = readMessage();
                    if (message != null)
                        fireMessageReceived(message);
                    // The loop waits 50 ms after every read attempt, so an empty read or an error
                    // does not make it spin.
                    Thread.Sleep(50);
                }
            }
            finally
            {
                // Any exit from the loop, including an exception thrown by a MessageReceived
                // handler, closes both pipes.
                Stop();
            }
        }

        private void fireMessageReceived(MessageIn message)
        {
            if (MessageReceived != null)
                MessageReceived(message);
        }

        /// <summary>
        /// Reads in 5-byte chunks until IsMessageComplete reports the end of the current pipe
        /// message; this works only because both ends use message mode. For example, a 12-byte
        /// message arrives as reads of 5, 5 and 2 bytes. An empty result gives null, and so does
        /// any exception from reading or deserializing, which is logged only if the log is
        /// initialized.
        /// </summary>
        protected MessageIn readMessage()
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    var buffer = new byte[5];
                    int read;
                    do
                    {
                        read = pipeIn.Read(buffer, 0, buffer.Length);
                        memoryStream.Write(buffer, 0, read);
                        buffer = new byte[buffer.Length];
                    } while (!pipeIn.IsMessageComplete);

                    if (memoryStream.Length > 0)
                    {
                        memoryStream.Position = 0;
                        return Serializer.Deserialize<MessageIn>(memoryStream);
                    }
                    else
                        return null;
                }
            }
            catch (Exception ex)
            {
                if (Bridarix.Utils.Log.IsInitialized)
                    Bridarix.Utils.Log.WriteWarning(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Sends on a thread-pool task and returns at once. No order is kept between two calls, and
        /// the caller never sees a failure.
        /// </summary>
        public void SendMessageAsync(MessageOut message)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => { sendMessage(message); });
        }

        /// <summary>
        /// The whole message is serialized first and written in one Write, so in message mode it
        /// arrives as one pipe message for readMessage. Only IOException is caught and logged.
        /// </summary>
        protected void sendMessage(MessageOut message)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    Serializer.Serialize<MessageOut>(memoryStream, message);

                    var buffer = memoryStream.ToArray();
                    pipeOut.Write(buffer, 0, buffer.Length);
                }
            }
            catch (IOException ex)
            {
                if (Bridarix.Utils.Log.IsInitialized)
                    Bridarix.Utils.Log.WriteWarning(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Connects to the two pipe names it is given. It reads from pipeName and writes to
    /// callbackPipeName.
    /// </summary>
    public class NamedPipeClient<MessageIn, MessageOut> : NamedPipeBase<MessageIn, MessageOut> where MessageIn : class where MessageOut : class
    {
        string pipeName;
        string callbackPipeName;
        /// <summary>
        /// Milliseconds that each Connect call may wait for its pipe to exist.
        /// </summary>
        int timeout;

        public NamedPipeClient(string pipeName, string callbackPipeName, int timeout)
        {
            this.pipeName = pipeName;
            this.callbackPipeName = callbackPipeName;
            this.timeout = timeout;
        }

        public void Start()
        {
            isRunning = true;
            var clientIn = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
            var clientOut = new NamedPipeClientStream(".", callbackPipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);

            // The streams are stored before connecting, so Stop can still close them if a Connect
            // times out.
            initialize(clientIn, clientOut);

            clientIn.Connect(timeout);
            clientOut.Connect(timeout);

            // Message read mode is what makes IsMessageComplete mark message boundaries in
            // readMessage.
            clientIn.ReadMode = PipeTransmissionMode.Message;
            clientOut.ReadMode = PipeTransmissionMode.Message;

            startListening();
        }
    }

    public class NamedPipeServer<MessageIn, MessageOut> : NamedPipeBase<MessageIn, MessageOut> where MessageIn : class where MessageOut : class
    {
        Process process;
        string processFileName;
        string uiLangCode;

        /// <summary>
        /// Starts signaled, is reset while SendMessageAndStartIfNeeded connects or starts the
        /// process, and is set again when that attempt ends. Other code can wait on ConnectClient
        /// until the attempt is finished.
        /// </summary>
        private readonly ManualResetEvent connectClient = new ManualResetEvent(true);
        public ManualResetEvent ConnectClient => connectClient;

        public NamedPipeServer(string processFileName, string uiLangCode)
        {
            this.processFileName = processFileName;
            this.uiLangCode = uiLangCode;
        }

        /// <summary>
        /// The Exited handler is removed before Kill, so the kill does not call Stop a second time.
        /// The process object is disposed whether or not it had already exited.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            var processToStop = Interlocked.Exchange(ref process, null);
            if (processToStop != null && !processToStop.HasExited)
            {
                processToStop.Exited -= process_Exited;
                processToStop.Kill();
            }
            processToStop?.Dispose();
        }

        /// <summary>
        /// A null message is ignored. If no child is running, a new one is started with fresh
        /// pipes. Otherwise the outgoing pipe is reconnected if needed. When a connection fails,
        /// the message is dropped and only tryConnect's error is logged.
        /// </summary>
        public void SendMessageAndStartIfNeeded(MessageOut message)
        {
            if (message == null)
                return;

            connectClient.Reset();
            try
            {
            
            if (process == null || process.HasExited)
            {
                // A new GUID for each launch keeps the names unique, e.g. "App.exe_pipe_<guid>"
                // and "App.exe_callbackpipe_<guid>".
                var guid = Guid.NewGuid();

                var pipeName = string.Format("{0}_pipe_{1}", processFileName, guid);
                var pipeNameCallback = string.Format("{0}_callbackpipe_{1}", processFileName, guid);

                // The child is started before the server ends exist, so it must wait for these
                // pipes to appear.
                startProcess(pipeName, pipeNameCallback);

                var serverInt = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Message);
                var serverOut = new NamedPipeServerStream(pipeNameCallback, PipeDirection.InOut, 1, PipeTransmissionMode.Message);

                // The arguments are swapped on purpose. The server reads from the callback pipe
                // and writes to the main pipe, which mirrors NamedPipeClient reading its first
                // name and writing its second.
                initialize(serverOut, serverInt);

                // Each pipe gets up to 15 s. If the first fails, the second is not tried,
                // listening does not start and the child keeps running.
                if (tryConnect(serverInt, 15000) && tryConnect(serverOut, 15000))
                {
                    startListening();
                    this.SendMessageAsync(message);
                }
            }
            else
            {
                // Here the child is still running, so only the outgoing pipe is checked and
                // reconnected if needed.
                if (tryConnect(pipeOut, 15000))
                    this.SendMessageAsync(message);
            }
            }
            finally
            {
                connectClient.Set();
            }
        }

        /// <summary>
        /// Timeout handling when the connection is needed
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="millisecTimeout"></param>
        /// <returns></returns>
        bool tryConnect(PipeStream stream, int millisecTimeout)
        {
            if (!stream.IsConnected)
            {
                // WaitForConnection runs on a pool task so the wait can be bounded. After a
                // timeout that task keeps waiting, and the result is whatever IsConnected reports
                // at the end.
                var task = System.Threading.Tasks.Task.Run(() =>
                {
                    tryWaitForConnection(stream);
                });

                // To give time for the connection handling to react
                Thread.Sleep(50);

                if (!task.Wait(millisecTimeout))
                    Bridarix.Utils.Log.WriteError(string.Format("Cannot connect to the process {0}.", processFileName));
            }

            return stream.IsConnected;
        }

        /// <summary>
        /// Every exception, for example when the stream is closed while waiting, is swallowed here.
        /// The caller learns the outcome only from IsConnected.
        /// </summary>
        void tryWaitForConnection(PipeStream stream)
        {
            try
            {
                var namedPipeServerStream = stream as NamedPipeServerStream;
                namedPipeServerStream.WaitForConnection();
            }
            catch
            {
                // NOP
            }
        }

        /// <summary>
        /// Passes three quoted arguments in this order: main pipe name, callback pipe name,
        /// language code.
        /// </summary>
        void startProcess(string pipeName, string pipeNameCallback)
        {
            process = new Process();
            // Each argument is quoted so that spaces in the pipe names or language code do not
            // split it.
            process.StartInfo = new ProcessStartInfo(processFileName, "\"" + pipeName + "\" \"" + pipeNameCallback + "\" \"" + uiLangCode + "\"");
            process.Start();
            process.EnableRaisingEvents = true;
            process.Exited += process_Exited;
        }

        /// <summary>
        /// Runs on a thread other than the caller's. It closes the pipes and clears process, so the
        /// next send starts a new child.
        /// </summary>
        void process_Exited(object sender, EventArgs e)
        {
            this.Stop();
        }
    }
}
