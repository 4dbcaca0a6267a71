using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace IXBERO.Cloud
{
	public class OAuthRequest : CustomYieldInstruction
	{
		/// <summary>
		/// Keyed by endpoint URL and shared by all instances; an entry is overwritten when a new
		/// request starts, and finished entries stay until then.
		/// </summary>
		private static Dictionary<string, WWW> _busy = new Dictionary<string, WWW>();

		private WWW _request;
		private ApiError _error;
		private OAuthResponse _result;
		private bool _resultsProcessed;

		private OAuthRequest(string endPoint, string username, string password, string scope)
		{
			// While another request to the same endpoint is unfinished, this instance waits on
			// that WWW, and the username, password and scope passed here are not sent.
			if (IsLocked(endPoint))
			{
				_request = _busy[endPoint];
			}
			else
			{
				string url = endPoint;
				string grantType = "password";

				WWWForm form = new WWWForm();
				form.AddField("scope", scope);
				form.AddField("grant_type", grantType);
				form.AddField("password", password);
				form.AddField("username", username);
				Dictionary<string, string> headers = new Dictionary<string, string>() { { "Content-Type", "application/x-www-form-urlencoded" } };

				_request = new WWW(url, form.data, headers);
				_busy[endPoint] = _request;
			}
		}

		/// <summary>
		/// Shares busy endpoints the same way as the password constructor; only the grant type and
		/// the refresh_token field differ.
		/// </summary>
		private OAuthRequest(string endPoint, string refreshToken, string scope)
		{
			if (IsLocked(endPoint))
			{
				_request = _busy[endPoint];
			}
			else
			{
				string url = endPoint;
				string grantType = "refresh_token";

				WWWForm form = new WWWForm();
				form.AddField("scope", scope);
				form.AddField("grant_type", grantType);
				form.AddField("refresh_token", refreshToken);
				Dictionary<string, string> headers = new Dictionary<string, string>() { { "Content-Type", "application/x-www-form-urlencoded" } };

				_request = new WWW(url, form.data, headers);
				_busy[endPoint] = _request;
			}
		}

		public static OAuthRequest LoginPassword(string endPoint, string username, string password, string scope)
		{
			return new OAuthRequest(endPoint, username, password, scope);
		}

		public static OAuthRequest LoginRefreshToken(string endPoint, string refreshToken, string scope)
		{
			return new OAuthRequest(endPoint, refreshToken, scope);
		}

		/// <summary>
		/// Becomes true only after the finished response has been parsed, and reading it triggers
		/// that parsing.
		/// </summary>
		public bool IsDone
		{
			get
			{
				ProcessResults();
				return _resultsProcessed;
			}
		}

		public OAuthResponse Result
		{
			get
			{
				ProcessResults();
				return _result;
			}
		}

		public ApiError Error
		{
			get
			{
				ProcessResults();
				return _error;
			}
		}

		/// <summary>
		/// Return the HTTP status as an integer, or -1 if the WWW object has not finished yet.
		/// Returns 0 if the status could not be extracted and was not otherwise set in WWW object.
		/// </summary>
		public int HttpStatus
		{
			get
			{
				if (_request.isDone)
				{
					if (_request.responseHeaders.ContainsKey("STATUS"))
					{
						// Takes the one to three digit code after the protocol version, so a
						// STATUS of "HTTP/1.1 404 Not Found" gives 404.
						Match m = Regex.Match(_request.responseHeaders["STATUS"], "HTTP\\/\\d.\\d\\s(\\d{1,3})");
						if (m.Success)
						{
							return Int32.Parse(m.Groups[1].Value);
						}
					}
					return 0;
				}
				else
				{
					return -1;
				}
			}
		}

		//basically whether we are done yet or not
		public override bool keepWaiting
		{
			// Unity polls this while a coroutine yields the instruction; it tracks the raw WWW, so
			// parsing happens on the next property read after the coroutine resumes.
			get { return !_request.isDone; }
		}

		private bool IsLocked(string endPoint)
		{
			// A finished request no longer locks its endpoint, even though it stays in the map.
			return _busy.ContainsKey(endPoint) && !_busy[endPoint].isDone;
		}

		private void ProcessResults()
		{
			// The flag makes parsing happen once; later reads return the cached result or error.
			if (_request.isDone && !_resultsProcessed)
			{
				//parse the output
				int httpStatus = HttpStatus;
				// The request is finished here, so HttpStatus can only be 0 or positive; 0 means
				// no status line was found, and that is reported as no Internet.
				if (httpStatus <= 0)
				{
					//no Internet!
					_error = new ApiError()
					{
						Status = 0,
						Error = _request.error != null ? _request.error : "unknown error",
						ErrorCode = 0,
						ServerError = false,
						NoInternet = true
					};
				}
				else if (httpStatus >= 200 && httpStatus < 300 && !string.IsNullOrEmpty(_request.text))
				{
					//success!
					bool valid = false;
					object json = Json.Decode(_request.text, ref valid);

					if (!valid)
					{
						//valid response code but no valid json! something is wrong!
						_error = new ApiError()
						{
							Status = 0,
							Error = "server returned invalid json",
							ErrorCode = 0,
							ServerError = true,
							NoInternet = false
						};
					}
					else if (GetJsonString(json, "token_type", String.Empty) == "bearer")
					{
						string accessToken = GetJsonString(json, "access_token", String.Empty);
						string refreshToken = GetJsonString(json, "refresh_token", String.Empty);
						string scope = GetJsonString(json, "scope", String.Empty);
						// expires_in is read as seconds from now, so 3600 expires an hour after
						// parsing, and a missing value gives an expiry equal to the parse time.
						DateTime expiresOn = DateTime.UtcNow.AddSeconds(GetJsonInt(json, "expires_in", 0));

						_result = new OAuthResponse()
						{
							AccessToken = new AccessToken(accessToken, scope, expiresOn),
							RefreshToken = refreshToken,
							Scope = scope
						};
					}
					else
					{
						_error = new ApiError()
						{
							Status = httpStatus,
							Error = "server returned unknown token type.",
							ErrorCode = 0,
							ServerError = true,
							NoInternet = false
						};
					}
				}
				else
				{
					// Reached for non-2xx statuses and for 2xx responses with an empty body.
					bool valid = false;
					object json = Json.Decode(_request.text, ref valid);
					// Only a JSON object that holds all of code, message and error counts as an
					// API error; it is marked as neither a server nor a network failure, which the
					// controller treats as a rejected credential.
					if (valid && json is Dictionary<string, object> && (json as Dictionary<string, object>).ContainsKey("code")
						&& (json as Dictionary<string, object>).ContainsKey("message") && (json as Dictionary<string, object>).ContainsKey("error"))
					{
						_error = new ApiError()
						{
							Status = GetJsonInt(json, "code", 0),
							Error = GetJsonString(json, "message", String.Empty),
							ErrorCode = GetJsonInt(json, "error", 0),
							ServerError = false,
							NoInternet = false
						};
					}
					else
					{
						//server returned some weird response that wasn't in the API error format or no response at all!
						_error = new ApiError()
						{
							Status = httpStatus,
							Error = !string.IsNullOrEmpty(_request.text) ? _request.text : "server returned nothing",
							ErrorCode = 0,
							ServerError = true,
							NoInternet = false
						};
					}
				}
				_resultsProcessed = true;
			}
		}

		private string GetJsonString(object json, string key, string defaultValue)
		{
			if (json is Dictionary<string, object>)
			{
				Dictionary<string, object> jsonObj = (Dictionary<string, object>)json;
				if (jsonObj.ContainsKey(key) && jsonObj[key] is string)
				{
					return (string)jsonObj[key];
				}
			}
			return defaultValue;
		}

		private int GetJsonInt(object json, string key, int defaultValue)
		{
			if (json is Dictionary<string, object>)
			{
				Dictionary<string, object> jsonObj = (Dictionary<string, object>)json;
				if (jsonObj.ContainsKey(key) && jsonObj[key] is double)
				{
					//the parser never returns an int, only a double
					return (int)(double)jsonObj[key];
				}
			}
			return defaultValue;
		}
			
		/// <summary>
		/// Filled only from a successful bearer response; the access token's scope and the Scope
		/// property hold the same string.
		/// </summary>
		public class OAuthResponse
		{
			public AccessToken AccessToken
			{
				get;
				set;
			}

			public string RefreshToken
			{
				get;
				set;
			}

			public string Scope
			{
				get;
				set;
			}
		}
	}
}
