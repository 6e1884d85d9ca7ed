namespace RentaZo.ReferenceDocuments {
   using CorpusManager;
   using static RentaZo.Security.Client.WCF.WcfClientHelper;

   /// <summary>
   /// This static class creates remote objects needed to manage corpus
   /// definition and handling.
   /// </summary>
   public static class CorpusRemotingObjectFactory {
      #region Private functions

      /// <summary>
      /// Single point through which every proxy in this factory is made; each public getter passes
      /// only its contract type and the fixed server object name, so all proxies share the same
      /// channel creation and GUI behavior handling. The null-forgiving operator at the call site
      /// assumes CreateChannel returns a proxy rather than null.
      /// </summary>
      private static TContract getRemoteObject<TContract>(
            string serverUrl,
            string serverObjectName,
            Common.Remoting.RemotingGuiBehavior guibehavior)
            => CreateChannel<TContract>(
                  serverUrl,
                  serverObjectName,
                  guibehavior);

      #endregion

      /// <summary>
      /// Gets the IServerCorpusManager proxy object to perform actions on
      /// corpora.
      /// </summary>
      /// <param name="serverUrl">The URL of the server.</param>
      /// <param name="guibehavior">Wheter the task is running in GUI mode or
      /// in unattended mode. For unattended tasks, GuiBehavior.Silent.</param>
      /// <returns>The IServerCorpusManager proxy object.</returns>
      public static IServerCorpusManager GetServerCorpusManager(
            string serverUrl,
            Common.Remoting.RemotingGuiBehavior guibehavior
                  = Common.Remoting.RemotingGuiBehavior.Interactive)
            => getRemoteObject<IServerCorpusManager>(serverUrl, "ServerCorpusManager", guibehavior)!;
   }
}
