using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using IXBERO.Cloud.Boomlagoon.JSON;
using UnityEngine;

namespace IXBERO.Cloud
{
	/// <summary>
	/// A yieldable JSON call to the cloud. When it is done, Result holds the answer (an object or an array)
	/// or Error says what went wrong, as OAuthRequest does.
	/// </summary>
	public class ApiRequest : CustomYieldInstruction
	{
		private WWW _request;
		private ApiError _error;
		private ApiResponse _result;
		private bool _resultsProcessed;

		private ApiRequest(string url, string body, string build, string gameId)
		{
			if (build != null)
			{
				url += (url.Contains("?") ? "&" : "?") + "unity=1&app=" + gameId + "&v=" + build;
			}
			if (body == null)
			{
				_request = new WWW(url);
			}
			else
			{
				Dictionary<string, string> headers = new Dictionary<string, string>() { { "Content-Type", "application/json" } };
				_request = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
			}
		}

		public static ApiRequest Post(string url, JSONValue body, string build, string gameId)
		{
			return new ApiRequest(url, body.ToString(), build, gameId);
		}

		public static ApiRequest Post(string url, Dictionary<string, object> body, string build, string gameId)
		{
			return new ApiRequest(url, Json.Encode(body) ?? "null", build, gameId);
		}

		public static ApiRequest Post(string url, Dictionary<string, object> body)
		{
			return new ApiRequest(url, Json.Encode(body) ?? "null", null, null);
		}

		public static ApiRequest Get(string url, string build, string gameId)
		{
			return new ApiRequest(url, null, build, gameId);
		}

		public static ApiRequest Get(string url)
		{
			return new ApiRequest(url, null, null, null);
		}

		public override bool keepWaiting
		{
			get { return !_request.isDone; }
		}

		public ApiResponse Result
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

		private void ProcessResults()
		{
			if (!_request.isDone || _resultsProcessed)
			{
				return;
			}
			_resultsProcessed = true;
			int httpStatus = 0;
			string status;
			if (_request.responseHeaders.TryGetValue("STATUS", out status))
			{
				Match m = Regex.Match(status, "HTTP\\/\\d.\\d\\s(\\d{1,3})");
				httpStatus = m.Success ? int.Parse(m.Groups[1].Value) : 0;
			}
			JSONObject json = string.IsNullOrEmpty(_request.text) ? null : JSONObject.Parse("{\"data\":" + _request.text + "}");
			JSONObject body = json != null && json.GetValue("data").Type == JSONValueType.Object ? json.GetValue("data").Obj : null;
			if (httpStatus <= 0)
			{
				_error = new ApiError() { Status = 0, Error = _request.error ?? "unknown error", NoInternet = true };
			}
			else if (httpStatus >= 200 && httpStatus < 300 && json != null)
			{
				_result = new ApiResponse() { Data = json.GetValue("data") };
			}
			else if (httpStatus >= 300 && body != null && body.ContainsKey("code") && body.ContainsKey("message") && body.ContainsKey("error"))
			{
				_error = new ApiError()
				{
					Status = JSONParse.IntField(body, "code", 0),
					Error = JSONParse.StringField(body, "message", string.Empty),
					ErrorCode = JSONParse.IntField(body, "error", 0)
				};
			}
			else
			{
				_error = new ApiError()
				{
					Status = httpStatus,
					Error = !string.IsNullOrEmpty(_request.text) ? _request.text : "server returned nothing",
					ServerError = true
				};
			}
		}

		public class ApiResponse
		{
			public JSONValue Data { get; set; }
		}
	}
}
