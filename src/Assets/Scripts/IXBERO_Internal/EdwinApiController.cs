/*
 * Sends GET and POST calls through an IHttpController, tags each URL with unity=1 plus the game id
 * and build, and turns the body into a JSONValue. Bodies that start with { or [ after trimming are
 * parsed. An object holding both code and message goes to errorHandler, and any other parsed value
 * goes to responseHandler. Non-JSON bodies and parse failures reach errorHandler with code 0, and
 * transport errors are passed straight to it.
 */
using UnityEngine;
using IXBERO.Cloud.Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using System.Text;
using LanvoRix;

namespace LanvoRix.QuanoTro
{
	[Obsolete("Use ApiRequest with IXBERO scheduler.")]
	public class ApiController
	{
		private IHttpController _http;
		private string _gameUuid;
		private int _gameBuild;

		public ApiController(IHttpController http, string gameUuid, int gameBuild)
		{
			_http = http;
			_gameUuid = gameUuid;
			_gameBuild = gameBuild;
		}
		public void ApiPost(string call, JSONValue json, Action<JSONValue> responseHandler, Action<int, string> errorHandler)
		{
			// Example: "score/list" becomes "score/list?unity=1&app=<gameUuid>&v=<gameBuild>",
			// while "score/list?page=2" gets "&unity=1" and the rest appended.
			call += call.Contains("?") ? "&unity=1" : "?unity=1";
			call += "&app=" + _gameUuid + "&v=" + _gameBuild;

			System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");

			// The status code given to this callback is not read; success or failure is decided
			// from the body alone.
			_http.Post(call, e.GetBytes(json.ToString()), headers, (code, response) =>
			   {
				   if (response.Trim().StartsWith("{") || response.Trim().StartsWith("["))
				   {
					   JSONValue value;

					   if (response.Trim().StartsWith("{"))
					   {
						   JSONObject parsed = JSONObject.Parse(response);
						   if (parsed == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   value = new JSONValue(parsed);
					   }
					   else
					   {
						   // A top-level array is wrapped as {"data": ...} so it can go through
						   // the object parser, and it is then unwrapped by reading "data".
						   JSONObject parsed = JSONObject.Parse("{\"data\":" + response + "}");
						   if (parsed == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   value = parsed.GetValue("data");
					   }

					   // A body such as {"code":3,"message":"..."} is routed to errorHandler, with
					   // the code cast from its number to int.
					   if (value.Type == JSONValueType.Object && value.Obj.ContainsKey("code") && value.Obj.ContainsKey("message"))
					   {
						   errorHandler((int)value.Obj.GetNumber("code"), value.Obj.GetString("message"));

					   }
					   else
						   responseHandler(value);


				   }
				   else
				   {
					   errorHandler(0, "no internet :" + response);
				   }


			   }, errorHandler);
		}

		/// <summary>
		/// Tags the URL and handles the body exactly as ApiPost does, for requests without a body.
		/// </summary>
		public void ApiGet(string call, Action<JSONValue> responseHandler, Action<int, string> errorHandler)
		{
			call += call.Contains("?") ? "&unity=1" : "?unity=1";
			call += "&app=" + _gameUuid + "&v=" + _gameBuild;

			_http.Get(call, (code, response) =>
			   {

				   if (response.Trim().StartsWith("{") || response.Trim().StartsWith("["))
				   {
					   JSONValue value;

					   if (response.Trim().StartsWith("{"))
					   {
						   JSONObject parsed = JSONObject.Parse(response);
						   if (parsed == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   value = new JSONValue(parsed);
					   }
					   else
					   {
						   JSONObject parsed = JSONObject.Parse("{\"data\":" + response + "}");
						   if (parsed == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   value = parsed.GetValue("data");
					   }

					   if (value.Type == JSONValueType.Object && value.Obj.ContainsKey("code") && value.Obj.ContainsKey("message"))
					   {
						   errorHandler((int)value.Obj.GetNumber("code"), value.Obj.GetString("message"));
					   }
					   else
						   responseHandler(value);
				   }
				   else
				   {

					   errorHandler(0, "no internet :" + response);
				   }
			   }, errorHandler);
		}
	}
}
