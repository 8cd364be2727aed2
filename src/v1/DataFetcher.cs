/*
 * Sends JSON requests to a REST service with HttpWebRequest and reports each outcome through an
 * out ResultInfo and through events. Every GET, POST and DELETE overload funnels into one full
 * overload per verb, either plain or typed. That overload builds the request on BaseUri, adds a
 * Basic Authorization header, reads the body and deserializes it into the ResponseData envelope.
 * Typed overloads deserialize the envelope's Data a second time as T. Processing is set true
 * before each request and false after it, raising OnProcessing each time, and OnResponse is raised
 * with the ResultInfo on success and on failure.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace DradeZa.v1
{
	public class DataFetcher
	{
		public static Uri BaseUri = new Uri(string.Format("http://{0}:{1}/api/v1/", Settings.Server, Settings.Port));
		public delegate void OnResponseEventHandler(ResultInfo resultInfo);
		public delegate void OnProcessingHandler(bool processing);
		/// <summary>
		/// Raised with the filled ResultInfo at the end of each full overload, from the success
		/// path or from the catch block.
		/// </summary>
		public event OnResponseEventHandler OnResponse;
		public event OnProcessingHandler OnProcessing;

		#region ==========  properties  ==========

		/// <summary>
		/// Set only by the constructor; when true, the Authorization header uses fixed test
		/// credentials instead of Settings.UserId and Settings.Password.
		/// </summary>
		bool _test;

		bool processing;
		public bool Processing {
			get {
				return processing;
			}
			// Raises OnProcessing on every assignment, even when the value is unchanged,
			// synchronously on the calling thread.
			set {
				processing = value;
				if (OnProcessing != null)
					OnProcessing(processing);
			}
		}

		#endregion

		#region ==========  constructors  ==========

		public DataFetcher()
		{
		}

		public DataFetcher(bool test)
		{
			_test = test;
		}

		#endregion

		#region ==========  Behaviors  ==========

		#region GET

		/// <summary>
		/// These short overloads fill in Settings.HttpRequestTimeout and discard the ResultInfo, so
		/// their callers learn the outcome only through OnResponse.
		/// </summary>
		public void Get(string localUri)
		{
			Get(localUri, Settings.HttpRequestTimeout);
		}

		public void Get(string localUri, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			Get(localUri, out resultInfo, httpRequestTimeout);
		}

		public void Get(string localUri, out ResultInfo resultInfo)
		{
			Get(localUri, out resultInfo, Settings.HttpRequestTimeout);
		}

		public void Get(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			// Created before the try so the out parameter is assigned even when building or
			// sending the request throws.
			resultInfo = new ResultInfo();
			try {
				Processing = true;

				// Create Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "GET";
				// Milliseconds; it bounds the wait in GetResponse.
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				// DefaultCredentials answer a server that challenges for Windows authentication,
				// while the Basic header below is sent up front on every request.
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());

				// Response
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						string jsonStr = streamReader.ReadToEnd();
						// The whole body is read to the end before deserializing, so the envelope
						// must be a single JSON object.
						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(jsonStr);
						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;

						// On success OnResponse runs while Processing is still true; the catch
						// block clears Processing first.
						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;
					}
				}
			} catch (Exception err) {
				Processing = false;

				// Only Message, Description and OperationResult are set on failure; TaskStatus
				// keeps its default.
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);
			}
		}


		/// <summary>
		/// T Get a JSON-serialized string from local url (localUri) by HTTP GET method.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="localUri">本地URI</param>
		/// <returns></returns>
		public T Get<T>(string localUri)
		{
			return Get<T>(localUri, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// T Get a JSON-serialized string from local url (localUri) by HTTP GET method.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="httpRequestTimeout"></param>
		/// <param name="localUri"></param>
		/// <returns></returns>
		public T Get<T>(string localUri, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			return Get<T>(localUri, out resultInfo, httpRequestTimeout);
		}

		public T Get<T>(string localUri, out ResultInfo resultInfo)
		{
			return Get<T>(localUri, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// Same steps as the plain Get, plus a second deserialization of the envelope's Data into
		/// T.
		/// </summary>
		public T Get<T>(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			resultInfo = new ResultInfo();
			try {
				Processing = true;

				// Create Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "GET";
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());

				// Response
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						string jsonString = streamReader.ReadToEnd();

						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(jsonString);

						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;

						// Data is treated as JSON text for T. If this throws, the catch block
						// overwrites Message and sets Error, but TaskStatus keeps the value
						// already copied from the server.
						T result = Json.Converter.Deserialize<T>(responseData.Data);

						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;

						return result;
					}
				}
			} catch (Exception err) {
				Processing = false;
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);

				// default(T) is null for reference types and zero for value types, so callers must
				// check resultInfo.OperationResult to tell a failure from a real null or zero
				// result.
				return default(T);
			}
		}

		#endregion // GET
		#region POST

		/// <summary>
		/// Overloads without a payload send the empty string as the request body.
		/// </summary>
		public void Post(string localUri)
		{
			string payload = "";
			Post(localUri, payload);
		}

		public void Post(string localUri, int httpRequestTimeout)
		{
			string payload = "";
			Post(localUri, payload, httpRequestTimeout);
		}

		public void Post(string localUri, string payload)
		{
			Post(localUri, payload, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// Discards the ResultInfo, leaving OnResponse as the only report.
		/// </summary>
		public void Post(string localUri, string payload, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			Post(localUri, payload, out resultInfo, httpRequestTimeout);
		}

		public void Post(string localUri, out ResultInfo resultInfo)
		{
			Post(localUri, out resultInfo, Settings.HttpRequestTimeout);
		}

		public void Post(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			string payload = "";
			Post(localUri, payload, out resultInfo, httpRequestTimeout);
		}

		public void Post(string localUri, string payload, out ResultInfo resultInfo)
		{
			Post(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// Unlike GET, the body is written before the response is requested; GetResponse cannot be
		/// called until the request stream is closed.
		/// </summary>
		public void Post(string localUri, string payload, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			resultInfo = new ResultInfo();
			try {
				Processing = true;

				// 创建Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "POST";
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());
				// With chunked transfer encoding no Content-Length is needed; an empty payload
				// still opens the stream and sends an empty body.
				webRequest.SendChunked = true;
				// StreamWriter writes UTF-8 without a byte order mark, and disposing it closes the
				// request stream so the request can complete.
				using (StreamWriter streamWriter = new StreamWriter(webRequest.GetRequestStream())) {
					streamWriter.Write(payload);
					streamWriter.Flush();
				}

				// Response
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;

						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;
					}
				}
			} catch (Exception err) {
				Processing = false;
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);
			}
		}

		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="localUri">uri to post</param>
		/// <returns></returns>
		public T Post<T>(string localUri)
		{
			string payload = "";
			return Post<T>(localUri, payload);
		}

		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="localUri">uri to post</param>
		/// <returns></returns>
		public T Post<T>(string localUri, int httpRequestTimeout)
		{
			string payload = "";
			return Post<T>(localUri, payload, httpRequestTimeout);
		}


		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="localUri">uri to post</param>
		/// <param name="payload">JSON-serialized string</param>
		/// <returns></returns>
		public T Post<T>(string localUri, string payload)
		{
			ResultInfo resultInfo;
			// Calls the full overload directly with Settings.HttpRequestTimeout.
			return Post<T>(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="localUri"></param>
		/// <param name="payload"></param>
		/// <param name="httpRequestTimeout"></param>
		/// <returns></returns>
		public T Post<T>(string localUri, string payload, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			return Post<T>(localUri, payload, out resultInfo, httpRequestTimeout);
		}

		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="localUri">uri to post</param>
		/// <param name="payload">JSON-serialized string</param>
		/// <param name="resultInfo"></param>
		/// <returns></returns>
		public T Post<T>(string localUri, string payload, out ResultInfo resultInfo)
		{
			return Post<T>(localUri, payload, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// T Post data to local url (localUri) and return the processed result as a JSON-serialized string.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="localUri">uri to post</param>
		/// <param name="payload">JSON-serialized string</param>
		/// <param name="resultInfo"></param>
		/// <returns></returns>
		public T Post<T>(string localUri, string payload, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			// Typed POST: writes the payload, reads the envelope, then deserializes Data as T; on
			// any exception it returns default(T) with an Error result.
			resultInfo = new ResultInfo();
			try {
				Processing = true;

				// 创建Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "POST";
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				// Only this typed POST sets an Accept header; the other requests send none.
				webRequest.Accept = "application/json";
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());
				webRequest.SendChunked = true;
				using (StreamWriter streamWriter = new StreamWriter(webRequest.GetRequestStream())) {
					streamWriter.Write(payload);
					streamWriter.Flush();
				}

				// Getting response string
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());
						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;
						// As in the typed Get, a failure here still leaves the server's TaskStatus
						// in resultInfo.
						T result = Json.Converter.Deserialize<T>(responseData.Data);

						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;

						return result;
					}
				}
			} catch (Exception err) {
				Processing = false;
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);

				return default(T);
			}
		}
		#endregion // POST
		#region DELETE

		/// <summary>
		/// DELETE overloads send no request body; ContentType is set all the same.
		/// </summary>
		public void Delete(string localUri)
		{
			Delete(localUri, Settings.HttpRequestTimeout);
		}

		public void Delete(string localUri, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			Delete(localUri, out resultInfo, httpRequestTimeout);
		}

		public void Delete(string localUri, out ResultInfo resultInfo)
		{
			Delete(localUri, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// Mirrors the plain Get with the DELETE verb: the envelope fields are copied into
		/// resultInfo and nothing is returned.
		/// </summary>
		public void Delete(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			resultInfo = new ResultInfo();

			try {
				Processing = true;

				// 创建Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "DELETE";
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());

				// Response
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(streamReader.ReadToEnd());

						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;

						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;
					}
				}
			} catch (Exception err) {
				Processing = false;
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);
			}
		}

		public T Delete<T>(string localUri)
		{
			return Delete<T>(localUri, Settings.HttpRequestTimeout);
		}

		public T Delete<T>(string localUri, int httpRequestTimeout)
		{
			ResultInfo resultInfo;
			return Delete<T>(localUri, out resultInfo, httpRequestTimeout);
		}

		public T Delete<T>(string localUri, out ResultInfo resultInfo)
		{
			return Delete<T>(localUri, out resultInfo, Settings.HttpRequestTimeout);
		}

		/// <summary>
		/// Typed DELETE: the envelope's Data is deserialized as T and returned, or default(T) on
		/// any exception.
		/// </summary>
		public T Delete<T>(string localUri, out ResultInfo resultInfo, int httpRequestTimeout)
		{
			resultInfo = new ResultInfo();
			try {
				Processing = true;

				// 创建Web请求
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(BaseUri, localUri));
				webRequest.Method = "DELETE";
				webRequest.Timeout = httpRequestTimeout;
				webRequest.ContentType = "application/json";
				webRequest.Credentials = CredentialCache.DefaultCredentials;
				webRequest.Headers.Add("Authorization", GetAuthHeaderString());

				// Response
				using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse()) {
					using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream())) {
						string jsonString = streamReader.ReadToEnd();
						ResponseData responseData = Json.Converter.Deserialize<ResponseData>(jsonString);
						resultInfo.Message = responseData.Message;
						resultInfo.Description = responseData.Description;
						resultInfo.OperationResult = responseData.OperationResult;
						resultInfo.TaskStatus = responseData.TaskStatus;
						// Deserialized after the envelope fields are copied, so they stay filled
						// even if this step throws.
						T result = Json.Converter.Deserialize<T>(responseData.Data);

						if (OnResponse != null)
							OnResponse(resultInfo);

						Processing = false;

						return result;
					}
				}
			} catch (Exception err) {
				Processing = false;
				resultInfo.Message = err.Message;
				resultInfo.Description = "";
				resultInfo.OperationResult = OperationResult.Error;
				if (OnResponse != null)
					OnResponse(resultInfo);

				return default(T);
			}
		}
		#endregion // DELETE

		#endregion

		#region ==========  Helpers  ==========

		/// <summary>
		/// Runs inside each request's try block, so an exception here is reported through
		/// resultInfo and OnResponse like a network failure.
		/// </summary>
		private string GetAuthHeaderString()
		{
			if (_test)
				return GetAuthHeaderString(Uri.EscapeDataString("test.user"), Uri.EscapeDataString("<password>"));

			// Both parts are percent-escaped first, so a ':' in the user id becomes %3A and cannot
			// be read as the separator; a null setting makes EscapeDataString throw
			// ArgumentNullException.
			return GetAuthHeaderString(Uri.EscapeDataString(Settings.UserId), Uri.EscapeDataString(Settings.Password));
		}

		private string GetAuthHeaderString(string userName, string password)
		{
			// The escaped text is all ASCII, so no character is lost in encoding. For user "a" and
			// password "b" the bytes of "a:b" encode to "YTpi", giving "Basic YTpi".
			return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(userName + ':' + password));
		}

		#endregion
	}

	/// <summary>
	/// Outcome of one request. Message and Description start empty, and OperationResult and
	/// TaskStatus hold their enum defaults until a response or the catch block fills them.
	/// </summary>
	public class ResultInfo
	{
		public string Message = string.Empty;
		public string Description = string.Empty;
		public OperationResult OperationResult;
		public TaskStatus TaskStatus;

		public ResultInfo()
		{
		}
	}
}
