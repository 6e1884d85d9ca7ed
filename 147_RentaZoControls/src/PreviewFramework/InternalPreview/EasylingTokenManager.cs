/*
 * Obtains OAuth access tokens for a remote service through an embedded WebView2 browser and keeps
 * them keyed by project id. The static constructor builds the single instance, which blocks on
 * downloading a JSON map of endpoint URLs; if that fails, both token operations throw from then
 * on. StartAcquireAccessToken records a random state for the operation and sends the browser to
 * the authorization endpoint. When the browser heads for the localhost callback,
 * onBrowserNavigated checks the state, trades the code for a token, asks which projects that token
 * covers and raises AuthorizationFinished. A one-minute timer renews tokens shortly before they
 * expire.
 */
using Bridarix.Utils;
using RentaZo.Controls.PreviewFramework.InternalPreview.EasylingPreview;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    internal class EasylingTokenManager
    {
        /// <summary>
        /// Endpoint URLs read from the root document; the code uses the keys
        /// authorization_endpoint, token_endpoint and projects_endpoint. It stays null when
        /// initialization failed.
        /// </summary>
        private readonly Dictionary<string, dynamic> urls;
        /// <summary>
        /// Each token obtained so far, which the refresh timer walks. One token object can back
        /// several projects, so refreshing it in place updates every project that maps to it.
        /// </summary>
        private readonly List<EasylingToken> tokens;
        /// <summary>
        /// Project id to token, written by the callback and read by TryGetAccessTokenForProject,
        /// always under lock(tokens).
        /// </summary>
        private readonly Dictionary<string, EasylingToken> tokensPerProject;
        /// <summary>
        /// Operation id to the state string sent with that operation's request, guarded by its own
        /// lock.
        /// </summary>
        private readonly Dictionary<Guid, string> pendingStates = new Dictionary<Guid, string>();
        private readonly Timer refreshTokenTimer;
        /// <summary>
        /// Set only by the constructor's catch, so a failed start is reported by later calls rather
        /// than by the type initializer.
        /// </summary>
        private readonly bool initializationFailed;

        private static readonly EasylingTokenManager instance;

        /// <summary>
        /// On success accessToken is set and exception is null. Both are null when the exchange
        /// worked but the project was not in the returned list. A failure carries only the
        /// exception.
        /// </summary>
        public delegate void AuthorizationFinishedDelegate(Guid operationId, string projectId, EasylingToken accessToken, Exception exception);
        public event AuthorizationFinishedDelegate AuthorizationFinished;

        public const string EL_CLIENT_ID = "<client-id>";
        public const string EL_CLIENT_SECRET = "<client-secret>";

        static EasylingTokenManager()
        {
            instance = new EasylingTokenManager();
        }

        private EasylingTokenManager()
        {
            try
            {
                // Blocking GET on the configured root URL, run during type initialization on first
                // use of the class.
                WebRequest request = WebRequest.Create(ConfigurationManager.AppSettings["Easyling.OAuthRootUrl"]);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    urls = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(reader.ReadToEnd());
                }

                tokens = new List<EasylingToken>();
                tokensPerProject = new Dictionary<string, EasylingToken>();

                // The first tick comes one minute after construction and then once a minute on a
                // thread-pool thread.
                refreshTokenTimer = new Timer(this.refreshTokens, null, new TimeSpan(0, 1, 0), new TimeSpan(0, 1, 0));
            }
            catch (Exception ex)
            {
                initializationFailed = true;
                Log.WriteWarning("Easyling token manager initialization failed.", ex);
            }
        }

        public static EasylingTokenManager Instance
        {
            get
            {
                return instance;
            }
        }

        public bool TryGetAccessTokenForProject(string projectId, out EasylingToken accessToken)
        {
            if (initializationFailed)
            {
                throw new EasylingConnectionException("The initialization of the EasylingTokenManager has failed.");
            }

            // Locks tokens because that is the lock under which the callback writes
            // tokensPerProject.
            lock (tokens)
            {
                if (tokensPerProject.ContainsKey(projectId))
                {
                    accessToken = tokensPerProject[projectId];
                    return true;
                }
                else
                {
                    accessToken = null;
                    return false;
                }
            }
        }

        public Guid StartAcquireAccessToken(IInternalPreviewGuiContext guiContext, string projectId, WebView2EasylingWrapper webViewWrapper)
        {
            if (initializationFailed)
            {
                throw new EasylingConnectionException("The initialization of the EasylingTokenManager has failed.");
            }

            // The operation id goes back to the caller to match the later event. The state is a
            // separate GUID with the hyphens removed, 32 hex characters.
            Guid authOperationId = Guid.NewGuid();
            string state = Guid.NewGuid().ToString().Replace("-", "");

            lock (pendingStates)
            {
                pendingStates[authOperationId] = state;
            }

            var uri = string.Format(
                "{0}?client_id={1}&response_type=code&state={2}&redirect_uri=http%3A%2F%2Flocalhost%2Felauthfinished&scope=slim-view",
                urls["authorization_endpoint"],
                EL_CLIENT_ID,
                state);

            guiContext.SyncInvoke(() =>
            {
                // Removing the handler before adding it leaves exactly one subscription when the
                // same browser is reused.
                webViewWrapper.WebView2Browser.NavigationStarting -= onBrowserNavigated;
                webViewWrapper.WebView2Browser.NavigationStarting += onBrowserNavigated;

                // The Tag is the only link the navigation handler has to the project and operation
                // that started this flow.
                webViewWrapper.WebView2Browser.Tag = new Tuple<string, Guid>(projectId, authOperationId);

                webViewWrapper.Navigate(uri, false);
            });

            return authOperationId;
        }

        private void onBrowserNavigated(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            Uri uri = new Uri(e.Uri);
            WebView2 browser = (sender as WebView2);

            // Navigation elsewhere while the browser shows the ieframe error page counts as a lost
            // connection. The handler stays attached and the pending state is kept.
            if (!e.Uri.StartsWith("http://localhost/elauthfinished")
                && (browser.Source != null)
                && (browser.Source.ToString().StartsWith("res://ieframe.dll")))
            {
                if (AuthorizationFinished != null)
                {
                    string projectID = (browser.Tag as Tuple<string, Guid>).Item1;
                    Guid authOperationId = (browser.Tag as Tuple<string, Guid>).Item2;
                    this.AuthorizationFinished(authOperationId, projectID, null, new EasylingConnectionException("There is no connection and the authorization has failed."));
                }
            }
            else if (e.Uri.StartsWith("http://localhost/elauthfinished"))
            {
                // Detaches first so that later navigations in this browser no longer reach the
                // handler.
                browser.NavigationStarting -= onBrowserNavigated;

                string eventMessage = string.Empty;
                bool unauthorizedFlag = false;
                try
                {
                    // Substring(1) drops the leading '?', so "?code=abc&state=x1" splits into
                    // "code=abc" and "state=x1". An empty query makes Substring throw, and the
                    // catch reports that as a failure.
                    string[] queryParts = uri.Query.Substring(1).Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                    Guid pendingOperationId = (browser.Tag as Tuple<string, Guid>).Item2;
                    string expectedState;
                    // A matching entry is removed before the comparison, so each state can
                    // complete at most one callback.
                    lock (pendingStates)
                    {
                        if (pendingStates.TryGetValue(pendingOperationId, out expectedState))
                        {
                            pendingStates.Remove(pendingOperationId);
                        }
                    }

                    string returnedState = null;
                    // If state appears twice, the last one wins. "state=" with no value splits to
                    // one element and is ignored.
                    foreach (string queryPart in queryParts)
                    {
                        string[] statePair = queryPart.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (statePair.Length == 2 && statePair[0] == "state")
                        {
                            returnedState = Uri.UnescapeDataString(statePair[1]);
                        }
                    }

                    // A missing entry or any mismatch throws here. The catch below turns that into
                    // a failed AuthorizationFinished.
                    if (expectedState == null || !string.Equals(expectedState, returnedState, StringComparison.Ordinal))
                    {
                        throw new EasylingConnectionException("The authorization response does not belong to the pending authorization request.");
                    }

                    // The first code part triggers the exchange and the break stops the scan.
                    // error and error_description parts build a message such as "access_denied:
                    // text".
                    foreach (string queryPart in queryParts)
                    {
                        string[] pair = queryPart.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                        if (pair[0] == "code")
                        {
                            using (WebClient client = new WebClient())
                            {
                                // Form post for the authorization_code grant, sending the code
                                // taken from the callback query.
                                NameValueCollection data = new NameValueCollection
                            {
                                { "code", pair[1] },
                                { "client_id", EL_CLIENT_ID},
                                { "client_secret",  EL_CLIENT_SECRET},
                                { "grant_type", "authorization_code" }
                            };

                                var result = client.UploadValues(urls["token_endpoint"], data);
                                var json = JsonConvert.DeserializeObject<Dictionary<string, object>>(Encoding.Default.GetString(result));

                                var endpointRequest = WebRequest.Create(urls["projects_endpoint"]);
                                // Header value built from the response, e.g. "Bearer abc" when
                                // token_type is Bearer.
                                endpointRequest.Headers.Add("Authorization", string.Format("{0} {1}", json["token_type"], json["access_token"]));
                                Dictionary<string, dynamic> endpointResult;
                                using (WebResponse endpointResponse = endpointRequest.GetResponse())
                                using (StreamReader endpointReader = new StreamReader(endpointResponse.GetResponseStream()))
                                {
                                    endpointResult = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(endpointReader.ReadToEnd());
                                }

                                lock (tokens)
                                {
                                    // Expiry is set 60 seconds early: expires_in 3600 gives now
                                    // plus 3540 seconds.
                                    var token = new EasylingToken(
                                        json["access_token"], 
                                        json["refresh_token"],
                                        DateTime.UtcNow.AddSeconds(int.Parse(json["expires_in"].ToString()) - 60));

                                    tokens.Add(token);

                                    // Every project id returned maps to the new token and replaces
                                    // any earlier mapping. An older token stays in tokens and
                                    // keeps being refreshed.
                                    foreach (var project in endpointResult["projects"])
                                    {
                                        this.tokensPerProject[project.ToString()] = token;
                                    }
                                }

                                break;
                            }
                        }
                        else if (pair[0] == "error")
                        {
                            // unauthorized_client adds nothing to the message and suppresses the
                            // description. With no other error the message stays empty, and the
                            // event reports success with whatever token the project already has,
                            // or null.
                            if (pair[1] == "unauthorized_client")
                            {
                                unauthorizedFlag = true;
                            }
                            else
                            {
                                eventMessage = eventMessage + String.Format("{0}: ", pair[1]);
                            }
                        }
                        else if (pair[0] == "error_description")
                        {
                            if (!unauthorizedFlag)
                            {
                                eventMessage = eventMessage + pair[1];
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, whether network, JSON or state mismatch, replaces the
                    // collected message with its full text, so the event reports failure.
                    eventMessage = ex.ToString();
                }

                if (this.AuthorizationFinished != null)
                {
                    string projectId = (browser.Tag as Tuple<string, Guid>).Item1;
                    Guid operationID = (browser.Tag as Tuple<string, Guid>).Item2;

                    // An empty message counts as success, and the token is looked up again by the
                    // project id stored in the Tag.
                    if (string.IsNullOrEmpty(eventMessage))
                    {
                        EasylingToken accessToken;
                        if (this.TryGetAccessTokenForProject((browser.Tag as Tuple<string, Guid>).Item1, out accessToken))
                        {
                            this.AuthorizationFinished(operationID, projectId, accessToken, null);
                        }
                        else
                        {
                            this.AuthorizationFinished(operationID, projectId, null, null);
                        }
                    }
                    else
                    {
                        this.AuthorizationFinished(operationID, projectId, null, new Exception(eventMessage));
                    }
                }
            }
        }

        /// <summary>
        /// Renews each token whose expiry falls within the next minute. With expires_in 3600,
        /// Expiry is T+3540s and qualifies from T+3480s, so a tick between those points renews it.
        /// The lock is held through the network calls, so project lookups wait until the pass ends.
        /// </summary>
        private void refreshTokens(object state)
        {
            lock (tokens)
            {
                foreach (EasylingToken token in tokens)
                {
                    if (token.Expiry < DateTime.UtcNow.AddMinutes(1))
                    {
                        try
                        {
                            using (WebClient client = new WebClient())
                            {
                                NameValueCollection data = new NameValueCollection
                                {
                                    { "refresh_token", token.RefreshToken },
                                    { "client_id", EL_CLIENT_ID},
                                    { "client_secret",  EL_CLIENT_SECRET},
                                    { "grant_type", "refresh_token" }
                                };

                                var result = client.UploadValues(urls["token_endpoint"], data);
                                var json = JsonConvert.DeserializeObject<Dictionary<string, object>>(Encoding.Default.GetString(result));
                                token.Refresh(json["access_token"], json["refresh_token"], DateTime.UtcNow.AddSeconds(int.Parse(json["expires_in"].ToString()) - 60));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed renewal is logged and the loop moves on. The token's expiry
                            // is unchanged, so the next tick tries it again.
                            Log.WriteWarning("The renewal of a token has failed.", ex);
                        }
                    }
                }
            }
        }
    }
}
