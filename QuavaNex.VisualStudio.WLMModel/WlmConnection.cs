/*
 * Keeps one shared web session to the server in static state. The sign-in methods fill a shared
 * cookie container and the current credential. The request methods build each URL from that
 * credential's Domain, send it on a worker thread while the calling thread polls every 50 ms, and
 * hand back the response stream. Logout sets a stop flag that the polling loop watches so it can
 * abort a request in flight. When the worker's request fails, it tries Reconnect with the saved
 * CASTGC cookie and raises an exit command event if that does not succeed. Requests only work
 * after Login or Login2 has set CurrentCredential, because its Domain is the URL prefix.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.Common.Infrastructure.Services;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults;
using ElveLia;
using HttpRequestResult = QuavaNex.VisualStudio.Common.Infrastructure.Services.HttpRequest.RequestResult;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.WLMModel
{
	/// <summary>
	/// Manage Connection to 3DPLM server (Web Client Connection)
	/// </summary>
	public static class WlmConnection
	{
		#region Private Properties

		/// <summary>
		/// Only GetStreamInternal takes this lock, so requests run one at a time; the login and
		/// logout methods change the shared fields without it.
		/// </summary>
		static private readonly object Padlock = new object();

        /// <summary>
        /// Shared client whose Credentials Login and Login2 set on a successful sign-in and clear
        /// on a failed one.
        /// </summary>
        static private readonly WebClient _webClient = new WebClient();
        
        /// <summary>
        /// Counted up once per request, before the lock is taken, and used only to give each worker
        /// thread a distinct name.
        /// </summary>
        static private int _idx = 0;

    	/// <summary>
    	/// Created lazily by GetStreamInternal and Login, replaced by Login2 and Reconnect, and
    	/// cleared by Logout. Every request uses it, so the session cookies gathered at sign-in
    	/// travel with later requests.
    	/// </summary>
    	static private CookieContainer      _cookieContainer;
    	/// <summary>
    	/// The CurrentHttpWebResponse property uses this field only when Utility.IsMainThread is
    	/// true.
    	/// </summary>
    	[ThreadStatic] static private HttpWebResponse _httpWebResponse; // each caller thread closes only its own previous response
    	/// <summary>
    	/// Response slot shared by every thread that is not the main thread.
    	/// </summary>
    	static private HttpWebResponse      _httpWebResponse4RequestThread = null;
        /// <summary>
        /// Logout sets this flag and the polling loop in GetStreamInternal reads it. The loop
        /// clears it once it has aborted the worker. Login and Login2 also clear it, so it cannot
        /// cancel the first request after a new sign-in.
        /// </summary>
        static private bool StopRequest { get; set; }

        /// <summary>
        /// Probes the about endpoint without credentials. Any answer, or a 401 answer, counts as
        /// the server being reachable. Any other WebException, or one with no response, returns
        /// false. Exceptions of other types are not caught here.
        /// </summary>
        public static bool Test(string serverName)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverName + "/enovia/rest/dsxabout");
                request.GetResponse();
            }
            catch (WebException e)
            {
                // 
                // Server available cause 401 unauthorized 
                //
                HttpWebResponse response = (HttpWebResponse)e.Response;
                return response != null && HttpStatusCode.Unauthorized == response.StatusCode;
            }
            return true;
        }

        static public WebClient WebClient
        {
            get { return _webClient; }
        }

        /// <summary>
        /// The CASTGC cookie captured by Login2 after its form post. Reconnect rebuilds the cookie
        /// container from it. It is null until then, and Login2 and Logout reset it.
        /// </summary>
        static Cookie                           casCookie;

        /// <summary>
        /// Its Domain holds the server address that GetStreamInternal puts in front of every
        /// request path. It is null after a failed sign-in or a logout.
        /// </summary>
        static public NetworkCredential CurrentCredential { get; private set; }

        /// <summary>
        /// Written by ThreadedWebRequest.Run: None after a successful response and Unauthorized
        /// after a 401. Other errors leave the previous value in place. GetStreamInternal reads it
        /// only when no response came back.
        /// </summary>
        static private InternalError _lastError = InternalError.None;


        /// <summary>
        /// Sends an OPTIONS request for the path and returns the body text, or null when no stream
        /// came back. The Link header is discarded.
        /// </summary>
        public static string GetOptions(string url)
        {
            string resultHeaders;
            return Get(url, null, "OPTIONS", out resultHeaders);
        }

		/// <summary>
		/// Reads the whole body line by line and joins the lines with no separator, so line breaks
		/// are dropped. GetRequestContentAsString keeps them. It calls GetStreamInternal directly,
		/// so it skips GetStream's logging and logs here with the body as summary.
		/// </summary>
		private static string Get(string url, byte[] postData, string method, out string respHeaders)
        {
            Stream s = GetStreamInternal(url, null, postData, method, out respHeaders);

            if(s == null || !s.CanRead)
                return null;

        	StreamReader rdr = new StreamReader(s);

			// Here you can see the page
			string txt;
			var buff = new StringBuilder("");
			while ((txt = rdr.ReadLine()) != null)
				buff.Append(txt);

			rdr.Close();

            // When debugging is on, the command and a matching tree node are inserted at index 0,
            // so the newest entry shows first under the second queue node.
            if (Log.Debug > 0)
            {
                CatDosCommand cmd = new CatDosCommand("???", "", url); cmd.CanBeRestarted = false;
                cmd.Summary = buff.ToString();
                CatToolServices.Instance.CommandList.Insert(0, cmd);
                LogTreeNode node = new LogTreeNode(url, cmd.UUId);
                CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, node);
            }

        	return buff.ToString();
		}

        /// <summary>
        /// Passes no verb, so the request is a POST when postData is given and uses the default
        /// verb otherwise.
        /// </summary>
        public static string Get(string url, byte[] postData, out string respHeaders)
        {
            return Get(url, postData, null, out respHeaders);
        }

        /// <summary>
        /// Picks the response slot by thread kind. GetStreamInternal closes the slot's previous
        /// response before each new request, so a stream returned earlier to the same kind of
        /// thread stops being readable once the next request starts.
        /// </summary>
        static HttpWebResponse CurrentHttpWebResponse
        {
            get {  return Utility.IsMainThread ? _httpWebResponse : _httpWebResponse4RequestThread; }
            set
            {
                if (Utility.IsMainThread)
                    _httpWebResponse = value;
                else 
                    _httpWebResponse4RequestThread = value;
            }
        }


        /// <summary>
        /// Returns null when GetStream gives no stream.
        /// </summary>
        private static StreamReader GetStreamReader(string req)
        {
            string resultHeaders;
            Stream stream = GetStream(req, null, null, out resultHeaders);
            return stream == null ? null : new StreamReader(stream);
        }

        /// <summary>
        /// Keeps line breaks through AppendLine, so a non-empty result ends with a newline. Returns
        /// null when no stream came back.
        /// </summary>
        public static string GetRequestContentAsString(string req)
        {
            StreamReader rdr  = GetStreamReader(req);
            if (rdr == null)
                return null;

            // Here you can see the page
            String txt;
            var buff = new StringBuilder("");
            while ((txt = rdr.ReadLine()) != null)
                buff.AppendLine(txt);

            rdr.Close();

            return buff.ToString();

        }

        /// <summary>
        /// Public entry point that discards the Link header.
        /// </summary>
        public static Stream GetStream(string req, string contentType, byte[] postData)
        {
            string resultHeaders;
            return GetStream(req, contentType, postData, out resultHeaders);
        }

        /// <summary>
        /// Logs the path when debugging is on, then delegates. headers receives the response's Link
        /// header.
        /// </summary>
        private static Stream GetStream(string req, string contentType, byte[] postData, out string headers)
        {
            if (Log.Debug > 0)
            {
                CatDosCommand cmd = new CatDosCommand("???", "", req); cmd.CanBeRestarted = false;
                CatToolServices.Instance.CommandList.Insert(0, cmd);
                CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, new LogTreeNode(req, cmd.UUId));
            }

            return GetStreamInternal(req, contentType, postData, out headers);
        }

		/// <summary>
		/// Core of every request. It builds the request on the calling thread, runs GetResponse on
		/// a new worker thread, and blocks while polling for a stop. It returns the response
		/// stream, or null on failure or a stop. The response stays in CurrentHttpWebResponse until
		/// the next request from the same kind of thread closes it.
		/// </summary>
		private static Stream GetStreamInternal(string req, string contentType, byte[] postData, string method, out string headers)
		{
            _idx++;
            headers = "";

            lock (Padlock)
            {
                //
				// Init
				//
                Thread thread = null;
                // Carries the request to the worker thread and brings the response back; response
                // stays null when the worker failed.
                var wr = new ThreadedWebRequest();

				Log.ConnectionCount++;

				// create _cookies if it is not.
				if (_cookieContainer == null)
					_cookieContainer = new CookieContainer();

                // Create a new webrequest to the mentioned URL.
                string url = CurrentCredential.Domain + req;

                // This callback is process-wide and accepts a server certificate only when there
                // are no SSL policy errors. The sign-in methods set the same callback again.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                try
                {
                    wr.request = (HttpWebRequest)WebRequest.Create(url);
                    wr.request.Timeout = 10000000; //10000 s => set a random large value. The default is too short
                    // With no proxy, the request goes straight to the server instead of through
                    // the system proxy.
                    wr.request.Proxy = null;

                    // If Url is JSON REST API then Content-Type will be different
                    if (!string.IsNullOrEmpty(contentType))
                        wr.request.ContentType = contentType;

                    // Add customized header
                    const string patternServerVersion = @"/([0-9.]+).([0-9.]+).([0-9.]+).([0-9.]+)";
                    var matchServerVersion = new Regex(patternServerVersion).Match(url);
                    if (matchServerVersion.Success)
                    {
                        wr.request.Headers.Add("X-SOLVETOR-ShowOptions: true");
                    }

                    // The process's Windows credentials go with the request. The sign-in session
                    // itself travels in the shared cookie container set next.
                    wr.request.Credentials = CredentialCache.DefaultCredentials;
                    wr.request.CookieContainer = _cookieContainer;

                    // Closing the previous response from this thread kind frees its connection
                    // before a new one is opened.
                    if (CurrentHttpWebResponse != null)
                        CurrentHttpWebResponse.Close();

                    // POST
                    if (null != postData)
                    {
                        // The body is written on the calling thread before the worker starts.
                        // Content-Type is forced to application/xml here, replacing any
                        // contentType passed in.
                        wr.request.Method = "POST";
                        wr.request.ContentLength = postData.Length;
                        wr.request.ContentType = "application/xml";
                        wr.request.Accept = "application/xml";
                        var stOut = wr.request.GetRequestStream();
                        stOut.Write(postData, 0, postData.Length);
                        stOut.Close();
                    }
                    if (null != method)
                    {
                        // GetOptions reaches this with no body, so the request goes out with only
                        // the given verb.
                        wr.request.Method = method; // OPTIONS
                    }

                    // Create tread
                    if (thread == null)
                        thread = new Thread(wr.Run);

                    thread.Name = "my" + _idx;
                    thread.Start();
                    // The calling thread blocks here and wakes every 50 ms. When StopRequest is
                    // set, it clears the flag, aborts the worker and closes the connection group
                    // that Run assigned. The loop ends once the worker is neither running nor
                    // waiting.
                    while (thread.ThreadState == System.Threading.ThreadState.Running || thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        if (StopRequest)
                        {
                            StopRequest = false;
                            thread.Abort();
                            System.Net.ServicePointManager.FindServicePoint(wr.request.RequestUri).CloseConnectionGroup("SomeConnectionGroup");
                        }
                        else
                            Thread.Sleep(50);
                    }

                    // If the worker is found waiting again at this check, the call gives up and
                    // returns null. Otherwise Join waits for the worker to finish, including after
                    // an abort.
                    if (thread.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
                        thread.Join();
                    else
                    {
                        return null;
                    }
                    // Stores the worker's response, which is null on failure, in the slot for this
                    // thread kind.
                    CurrentHttpWebResponse = wr.response;

					// A request that gets this far counts twice in ConnectionCount: once at the
					// start and once here.
					Log.ConnectionCount++;

					if ( null != CurrentHttpWebResponse)
					{
                        headers = CurrentHttpWebResponse.GetResponseHeader("Link");
                        // The stream stays readable until the next request from the same kind of
                        // thread closes this response.
                        return CurrentHttpWebResponse.GetResponseStream();
					}
                    else if (InternalError.Unauthorized == _lastError)
                    {
                        // Tricks to relogin ...
                        // Send a fake who close Wlm connection window
                        // and re-open it
                        CatEventManager.Instance().SendRequestEvent(new CatEventArgs(string.Empty, string.Empty, CATCommands.CATExit, string.Empty));
                    }
                    // Also reached when the worker failed with something other than 401. In that
                    // case only the reconnect attempt made inside Run applies.
                    return null;
                }
                finally
                {
                    // Runs on every exit path, including exceptions and the early null return, so
                    // every attempted URL reaches the history log.
                    Log.HistoryLog("req", url);
                }
            }
		}

        /// <summary>
        /// Overload that leaves the verb to the POST-or-default rule.
        /// </summary>
        private static Stream GetStreamInternal(string req, string contentType, byte[] postData, out string headers)
        {
            return GetStreamInternal(req, contentType, postData, null, out headers);
        }


        #endregion

        #region Methods

        #region Login

        /// <summary>
        /// Sign-in in several steps. It posts the credentials with redirects turned off and
        /// requires a 302 to a different host. It then reads a ticket from that page, posts the
        /// sign-in form, keeps CASTGC, and follows two more redirects by hand. The status of the
        /// last response becomes the result. Any branch the code does not follow leaves the result
        /// null, so the sign-in counts as failed.
        /// </summary>
        public static RflLoginResult Login2(string user, string pwd, string address) 
        {
            // Trick
            casCookie = null;
            // Clears a stop left set by Logout so it does not abort the next request.
            StopRequest = false;

            HttpRequestResult requestResult = null;

            string url = address + "/enovia/common/emxNavigator.jsp";
            // The encoded password is used in both form bodies. The raw pwd goes into the stored
            // credentials.
            string password = HttpUtility.UrlEncode(pwd);
            byte[] postData = Encoding.UTF8.GetBytes("login_name=" + user + "&login_password=" + password);
            // Kept so the redirect target can be compared with it.
            string hostname = new Uri(url).Host;

            // A fresh container keeps cookies from an earlier session out of this sign-in.
            _cookieContainer = new CookieContainer(); // Permits to manage SAML cookies
            HttpWebRequest request = WebRequest.CreateHttp(url);
            request.CookieContainer = _cookieContainer;
            request.ContentType = "application/x-www-form-urlencoded";
            request.Timeout = ApplicationSettings.Timeout;

            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            request.Method = "POST";
            // With redirects turned off, the 302 and its Location header reach this code instead
            // of being followed.
            request.AllowAutoRedirect = false; // permits to stay in the main thread
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(postData, 0, postData.Length);

            HttpWebResponse httpResponse;
            try
            {
                // Follow 302 response => Get Redirect to Login page
                httpResponse = (HttpWebResponse)request.GetResponse();
                // Only a 302 continues. A 200 or other non-error status leaves requestResult null,
                // and the sign-in fails.
                if (httpResponse.StatusCode == HttpStatusCode.Found)
                {
                    // Read Location header => get HostName ...
                    string locationUrl = httpResponse.GetResponseHeader("Location");
                    httpResponse.Close();

                    // If the server is on host A and Location points to host B, the flow
                    // continues. A redirect back to host A ends it with no result.
                    string hostNameRedirection = (new Uri(locationUrl)).Host;

                    // Check it's different from hostname
                    if (hostNameRedirection != hostname)
                    {
                        // stop redirection and keep value
                        // Add parameter type=1 => force response to be a 200 OK with login JSESSIONID value set in a meta markup
                        request = WebRequest.CreateHttp(locationUrl + "&type=1");
                        request.CookieContainer = _cookieContainer;
                        request.Method = "GET";
                        request.Proxy = null; // To avoid the HttpWebResponse object to make a new connexion after this one which doesn't give us all properties (such as cookies)
                        HttpWebResponse searchPageResponse = (HttpWebResponse)request.GetResponse();
                        StreamReader sr = new StreamReader(searchPageResponse.GetResponseStream());
                        string searchPage = sr.ReadToEnd();

                        // Clean search page
                        searchPage = searchPage.Trim();
                        // The trimmed body with double quotes removed becomes the lt field, so a
                        // body of ` "LT-1" ` sends LT-1.
                        searchPage = searchPage.Replace("\"", "");
                        sr.Close();

                        // Without any cookie on this answer the flow stops with no result, and the
                        // sign-in counts as failed.
                        if (searchPageResponse.Cookies.Count > 0)
                        {
                            string JSessionId = searchPageResponse.Cookies[0].Value;
                            searchPageResponse.Close();

                            // The sign-in form's fields go in the body of the POST, never in its URL
                            byte[] formData = Encoding.UTF8.GetBytes("username=" + user
                                                               + "&password=" + password
                                                               + "&lt=" + HttpUtility.UrlEncode(searchPage)
                                                               + "&_eventId=submit"
                                                               + "&rememberMe=true");
                            // The form goes to the original Location URL, without the added
                            // "&type=1".
                            request = (HttpWebRequest)WebRequest.Create(locationUrl);
                            request.CookieContainer = _cookieContainer;
                            request.AllowAutoRedirect = false;
                            request.ContentType = "application/x-www-form-urlencoded";
                            request.Method = "POST";
                            request.Proxy = null;
                            requestStream = request.GetRequestStream();
                            requestStream.Write(formData, 0, formData.Length);
                            HttpWebResponse finalResponse = (HttpWebResponse)request.GetResponse();
                            // A 302 means the form was accepted. Any other non-error status gives
                            // Unauthorized. Error statuses throw and are handled by the
                            // WebException catch below.
                            if (finalResponse.StatusCode == HttpStatusCode.Found)
                            {
                                // First get SSO cookie from CookieContainer
                                foreach (Cookie c in _cookieContainer.GetCookies(new Uri(locationUrl)))
                                {
                                    // Scans the cookies stored for the Location URL; if more than
                                    // one is named CASTGC, the last one kept.
                                    if (c.Name == "CASTGC") // SSO Cookie name
                                        casCookie = c;
                                }

                                // 2nd redirection, read before the response is closed
                                string GotoAddress = finalResponse.GetResponseHeader("Location");
                                finalResponse.Close();

                                // Calling the first proxy route, in order to obtain SMSESSION cookie needed for the login to servlet/login
                                {
                                    Uri goToUrl = new Uri(GotoAddress);  // Host to be used as Referer for login request
                                    Uri urlParse = new Uri(locationUrl);  // The URL used to carry the SMSESSION cookie

                                    // Requests the Location URL again, now with the cookies
                                    // gathered so far, and expects another 302. Any other status
                                    // leaves the result null.
                                    request = (HttpWebRequest)WebRequest.Create(locationUrl);
                                    request.CookieContainer = _cookieContainer;
                                    request.ContentType = "application/x-www-form-urlencoded";
                                    request.Method = "GET";
                                    request.AllowAutoRedirect = false;
                                    request.Proxy = null; // To avoid the HttpWebResponse object to retrieve SMSESSION cookie

                                    finalResponse = (HttpWebResponse)request.GetResponse();
                                    if (finalResponse.StatusCode == HttpStatusCode.Found)
                                    {
                                        // ASIAM Login
                                        request = (HttpWebRequest)WebRequest.Create(finalResponse.GetResponseHeader("Location"));
                                        request.CookieContainer = _cookieContainer;
                                        request.ContentType = "application/x-www-form-urlencoded";
                                        request.Method = "GET";
                                        request.AllowAutoRedirect = false;
                                        request.Proxy = null;
                                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                                        string result = response.Cookies[0].Value;
                                        _cookieContainer.Add(response.Cookies);
                                        requestResult = new HttpRequestResult(response.StatusCode, response.StatusDescription);
                                        response.Close();
                                    }

                                    finalResponse.Close();
                                }
                            }
                            else
                            {
                                finalResponse.Close();
                                requestResult = new HttpRequestResult(HttpStatusCode.Unauthorized, "Wrong identifiers");
                            }
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // A WebException that carries a response keeps that response's status. One without
                // a response is reported as RequestTimeout with the exception message.
                httpResponse = (HttpWebResponse)we.Response;
                if (httpResponse != null)
                {
                    requestResult = new HttpRequestResult(httpResponse.StatusCode, httpResponse.StatusDescription);
                    httpResponse.Close();
                }
                else
                {
                    requestResult = new HttpRequestResult(HttpStatusCode.RequestTimeout, we.Message);
                }
            }
            catch (Exception e)
            {
                // Any other failure becomes a SeeOther result carrying the message.
                requestResult = new HttpRequestResult(HttpStatusCode.SeeOther, e.Message);
            }

            // Only a sign-in the server accepted keeps the credentials
            bool signedIn = requestResult != null && requestResult.IsSuccess;
            // The WebClient gets the user and password without a domain. CurrentCredential also
            // carries the address as Domain, which GetStreamInternal uses as the URL prefix.
            _webClient.Credentials = signedIn ? new NetworkCredential(user, pwd) : null;
            CurrentCredential = signedIn ? new NetworkCredential(user, pwd, address) : null;
            //
            // Let's inform the WlmObjectManager whether we are connected to 3DPLM
            //
            WlmObjectManager.Connected = signedIn;

            // OK
            if (Log.Debug > 0)
            {
                CatDosCommand cmd = new CatDosCommand("???", "", url); cmd.CanBeRestarted = false;
                CatToolServices.Instance.CommandList.Insert(0, cmd);
                LogTreeNode node = new LogTreeNode(url, cmd.UUId);
                CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, node);
            }

            //
            // returned result
            //
            RflCommandResult rflCommandResult = new RflCommandResult(requestResult);
            RflLoginResult rflLoginResult = new RflLoginResult(rflCommandResult);
            // The WLM client's session of a previous sign-in is closed, and opened for the same user
            // on the same server; WlmConnect makes the credential current once the client has accepted it.
            WlmCommands.WlmDisconnect();
            WlmCommands.CurrentCredential = null;
            // Because the disconnect above runs whatever the outcome, a failed attempt leaves the
            // client disconnected with no current credential.
            if (rflLoginResult.IsSuccess)
                WlmCommands.WlmConnect(user, pwd, address);

            return rflLoginResult;
        }


        /// <summary>
        /// Signs in again using only the saved CASTGC cookie. It returns null when none was
        /// captured. It posts to the address with redirects followed and turns the final status
        /// into the result. Connected is set to true whatever the outcome, and CurrentCredential is
        /// left unchanged. ThreadedWebRequest.Run calls it with ApplicationSettings.ServerName.
        /// </summary>
        public static RflLoginResult Reconnect(string address)
        {
            HttpRequestResult requestResult = null;

            // We may not have yet established a connection
            if (casCookie == null)
                return null;

            // Create a new cookie container based on CASTGC
            _cookieContainer = new CookieContainer();
            _cookieContainer.Add(casCookie);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
                request.CookieContainer = _cookieContainer;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                request.Proxy = null;
                // Following redirects lets the container with only CASTGC take the request through
                // the redirect chain.
                request.AllowAutoRedirect = true;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // If the final response has no cookie, this throws and the general catch produces
                // a SeeOther result.
                string result = response.Cookies[0].Value;
                requestResult = new HttpRequestResult(response.StatusCode, response.StatusDescription);
                response.Close();
            }
            catch (WebException we)
            {
                var httpResponse = (HttpWebResponse)we.Response;
                if (httpResponse != null)
                {
                    requestResult = new HttpRequestResult(httpResponse.StatusCode, httpResponse.StatusDescription);
                    httpResponse.Close();
                }
                else
                {
                    requestResult = new HttpRequestResult(HttpStatusCode.RequestTimeout, we.Message);
                }
            }
            catch (Exception e)
            {
                requestResult = new HttpRequestResult(HttpStatusCode.SeeOther, e.Message);
            }

            //
            // Let's inform the WlmObjectManager that we are connected to 3DPLM
            //
            WlmObjectManager.Connected = true;

            // OK
            if (Log.Debug > 0)
            {
                CatDosCommand cmd = new CatDosCommand("???", "", address); cmd.CanBeRestarted = false;
                CatToolServices.Instance.CommandList.Insert(0, cmd);
                LogTreeNode node = new LogTreeNode(address, cmd.UUId);
                CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, node);
            }

            //
            // returned result
            //
            RflCommandResult rflCommandResult = new RflCommandResult(requestResult);
            RflLoginResult rflLoginResult = new RflLoginResult(rflCommandResult);

            return rflLoginResult;
        }


        /// <summary>
        /// Single-post sign-in to the login servlet. It reuses the existing cookie container
        /// instead of replacing it and keeps the response body in the result. Unlike Login2, it
        /// does not touch casCookie or the WlmCommands session.
        /// </summary>
        public static RflLoginResult Login(string user, string pwd, string address)
        {
            StopRequest = false;
            HttpRequestResult requestResult = null;

            string url = address + "/enovia/servlet/login";
            string password = HttpUtility.UrlEncode(pwd);
            byte[] postData = Encoding.UTF8.GetBytes("login_name=" + user + "&login_password=" + password);

            // create _cookies if it is not.
            if (_cookieContainer == null)
                _cookieContainer = new CookieContainer();
            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = _cookieContainer;
            request.ContentType = "application/x-www-form-urlencoded";
            request.Timeout = ApplicationSettings.Timeout;

            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

            request.Method = "POST";

            // The body is written before the try block, so a failure opening the request stream
            // reaches the caller instead of becoming a result.
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(postData, 0, postData.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    // The response body text travels in the result along with the status.
                    requestResult = new HttpRequestResult(response.StatusCode, response.StatusDescription, reader.ReadToEnd());
                }
                response.Close();
            }
            catch (WebException we)
            {
                response = (HttpWebResponse)we.Response;
                if (response != null)
                    requestResult = new HttpRequestResult(response.StatusCode, response.StatusDescription);
                else
                    requestResult = new HttpRequestResult(HttpStatusCode.RequestTimeout, we.Message);
            }
            catch (Exception e)
            {
                // A failure that is not a WebException is only traced. requestResult stays null,
                // so the sign-in counts as failed.
                Trace.WriteLine("Http request raised an exception.");
                Trace.WriteLine(e.Message);
            }

            // request.CookieContainer is the container assigned above, so this keeps the same
            // container, which now holds the cookies from the response.
            _cookieContainer = request.CookieContainer;
            // Only a sign-in the server accepted keeps the credentials
            bool signedIn = requestResult != null && requestResult.IsSuccess;
            _webClient.Credentials = signedIn ? new NetworkCredential(user, pwd) : null;
            CurrentCredential = signedIn ? new NetworkCredential(user, pwd, address) : null;
            //
            // Let's inform the WlmObjectManager whether we are connected to 3DPLM
            //
            WlmObjectManager.Connected = signedIn;

            // OK
            if (Log.Debug > 0)
            {
                CatDosCommand cmd = new CatDosCommand("???", "", url); cmd.CanBeRestarted = false;
                CatToolServices.Instance.CommandList.Insert(0, cmd);
                LogTreeNode node = new LogTreeNode(url, cmd.UUId);
                CatToolServices.Instance.QueueTreeView.Nodes[1].Nodes.Insert(0, node);
            }
            
            //
            // returned result
            //
            RflCommandResult rflCommandResult = new RflCommandResult(requestResult);
            RflLoginResult rflLoginResult = new RflLoginResult(rflCommandResult);

            return rflLoginResult;
        }

        #endregion Login

        #region Logout

        /// <summary>
        /// Sets StopRequest so a request polling in GetStreamInternal is aborted. It clears the
        /// cookie container and the CASTGC cookie, so Reconnect returns null afterwards. Both
        /// credentials are cleared, and a NoContent result is always returned.
        /// </summary>
        public static RflLogoutResult Logout()
        {
            StopRequest = true;
            _cookieContainer = null;
            casCookie = null;
            WlmCommands.WlmDisconnect();
            CurrentCredential = WlmCommands.CurrentCredential = null;

            HttpRequestResult requestResult = new HttpRequestResult(HttpStatusCode.NoContent, string.Empty, string.Empty);

            // returned result
            RflCommandResult rflCommandResult = new RflCommandResult(requestResult);
            RflLogoutResult rflLogoutResult = new RflLogoutResult(rflCommandResult);

            return rflLogoutResult;
        }

        #endregion Logout

        #region SetSession

        /// <summary>
        /// With no current credential, no request is sent and the result is ServiceUnavailable.
        /// Otherwise the body from Get, with its line breaks removed, becomes a 200 result. A null
        /// body also gives ServiceUnavailable.
        /// </summary>
        public static RflAboutResult About()
        {
            string headers;
            string about = CurrentCredential == null ? null : Get("/enovia/rest/dsxabout", null, out headers);
            HttpRequestResult requestResult = about == null ? new HttpRequestResult(HttpStatusCode.ServiceUnavailable, "No answer from the server")
                                                            : new HttpRequestResult(HttpStatusCode.OK, string.Empty, about);

            // returned result
            RflCommandResult rflCommandResult = new RflCommandResult(requestResult);
            RflAboutResult rflAboutResult = new RflAboutResult(rflCommandResult);

            return rflAboutResult;
        }

        #endregion SetSession

        #endregion Methods

        /// <summary>
        /// The only failure GetStreamInternal reacts to itself is Unauthorized.
        /// </summary>
        private enum InternalError
        {
            None,
            Unauthorized,
        }

        /// <summary>
        /// Runs GetResponse on the worker thread started by GetStreamInternal. That thread polls
        /// until Run returns and then reads response.
        /// </summary>
        private sealed class ThreadedWebRequest
        {
            public HttpWebRequest        request;
            public HttpWebResponse       response;

            public void Run()
            {
                try
                {
                    // Matches the connection group the polling loop closes when a stop is asked
                    // for.
                    request.ConnectionGroupName = "SomeConnectionGroup";
                    response = (HttpWebResponse)request.GetResponse();
                    _lastError = InternalError.None;    // reset since a new request

                }
                catch (WebException e)
                {
                    //
                    // According to the WebException returned (what it will be ...)
                    // inform the CatToolServices class by sending a SetSession event
                    // Check (e.Status) == WebExceptionStatus.ConnectFailure
					// e.Status ==  WebExceptionStatus.ProtocolError
                    //
                    // Server Unavailable if e.Message = "Unable to connect to the remote server" (error 500/999)
                    //
                    // Create an event to inform that browser should be login
                    // useless until Status is differentiated.
                    HttpWebResponse response = (HttpWebResponse)e.Response;
                    // The local named response hides the field, so the field stays null on this
                    // path and GetStreamInternal returns null for this request.
                    if (response != null && HttpStatusCode.Unauthorized == response.StatusCode)
                        _lastError = InternalError.Unauthorized;

                    // Try to reconnect !!!
                    RflLoginResult result = Reconnect(ApplicationSettings.ServerName);
                    if (result == null || !result.IsSuccess)
                        CatEventManager.Instance().SendRequestEvent(new CatEventArgs(string.Empty, string.Empty, CATCommands.CATExit, string.Empty));
                }
            }
        }
	}
}
