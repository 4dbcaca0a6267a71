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
			call += call.Contains("?") ? "&unity=1" : "?unity=1";
			call += "&app=" + _gameUuid + "&v=" + _gameBuild;

			System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");

			_http.Post(call, e.GetBytes(json.ToString()), headers, (code, response) =>
			   {
				   if (response.Trim().StartsWith("{") || response.Trim().StartsWith("["))
				   {
					   JSONValue obj;

					   if (response.Trim().StartsWith("{"))
					   {
						   JSONObject obj2 = JSONObject.Parse(response);
						   if (obj2 == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   obj = new JSONValue(obj2);
					   }
					   else
					   {
						   JSONObject obj2 = JSONObject.Parse("{\"data\":" + response + "}");
						   if (obj2 == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   obj = obj2.GetValue("data");
					   }

					   if (obj.Type == JSONValueType.Object && obj.Obj.ContainsKey("code") && obj.Obj.ContainsKey("message"))
					   {
						   errorHandler((int)obj.Obj.GetNumber("code"), obj.Obj.GetString("message"));

					   }
					   else
						   responseHandler(obj);


				   }
				   else
				   {
					   errorHandler(0, "no internet :" + response);
				   }


			   }, errorHandler);
		}

		public void ApiGet(string call, Action<JSONValue> responseHandler, Action<int, string> errorHandler)
		{
			call += call.Contains("?") ? "&unity=1" : "?unity=1";
			call += "&app=" + _gameUuid + "&v=" + _gameBuild;

			_http.Get(call, (code, response) =>
			   {

				   if (response.Trim().StartsWith("{") || response.Trim().StartsWith("["))
				   {
					   JSONValue obj;

					   if (response.Trim().StartsWith("{"))
					   {
						   JSONObject obj2 = JSONObject.Parse(response);
						   if (obj2 == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   obj = new JSONValue(obj2);
					   }
					   else
					   {
						   JSONObject obj2 = JSONObject.Parse("{\"data\":" + response + "}");
						   if (obj2 == null)
						   {
							   errorHandler(0, "Unable to parse server json.");
							   return;
						   }

						   obj = obj2.GetValue("data");
					   }

					   if (obj.Type == JSONValueType.Object && obj.Obj.ContainsKey("code") && obj.Obj.ContainsKey("message"))
					   {
						   errorHandler((int)obj.Obj.GetNumber("code"), obj.Obj.GetString("message"));
					   }
					   else
						   responseHandler(obj);
				   }
				   else
				   {

					   errorHandler(0, "no internet :" + response);
				   }
			   }, errorHandler);
		}
	}
}
