using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's web service: pulls the remote configuration (game settings, sale, badge, API properties) from the game's server
/// </summary>
public class CIGWebService : IXBERO.Core.SingletonMonobehaviour<CIGWebService>
{
	public event Action PullRequestCompleted;

	[SerializeField]
	private string serverUrl = "https://webservice.gamestudio.example";
	[SerializeField]
	private string gameId = "isocity";
	[SerializeField]
	private float pullIntervalSeconds = 300f;

	private Dictionary<string, string> apiProperties = new Dictionary<string, string>();
	private bool pulling;

	public string Sale { get; private set; } = "";
	public DateTime SaleExpiry { get; private set; } = new DateTime(0, DateTimeKind.Utc);
	public bool UseBadge { get; private set; }
	public Dictionary<string, string> GameSettings { get; private set; }

	public string GetApiProperty(string key)
	{
		string value;
		return apiProperties.TryGetValue(key, out value) ? value : null;
	}

	public void ForcePullRequest()
	{
		if (!pulling)
		{
			StartCoroutine(Pull());
		}
	}

	private void Start()
	{
		StartCoroutine(PullRoutine());
	}

	private IEnumerator PullRoutine()
	{
		while (true)
		{
			ForcePullRequest();
			yield return new WaitForSeconds(pullIntervalSeconds);
		}
	}

	private IEnumerator Pull()
	{
		pulling = true;
		WWW www = new WWW(serverUrl + "/webservice/pull?game=" + Uri.EscapeDataString(gameId));
		yield return www;
		pulling = false;

		if (www.error != null || !Read(www.text))
		{
			Debug.LogWarning("Web service pull failed: " + (www.error ?? "invalid answer: " + www.text));
			yield break;
		}

		if (PullRequestCompleted != null)
		{
			PullRequestCompleted();
		}
	}

	//Takes the values of a pull's answer, all or (when it is not valid) none of them
	private bool Read(string text)
	{
		bool success = false;
		var answer = IXBERO.Cloud.Json.Decode(text, ref success) as Dictionary<string, object>;
		if (!success || answer == null)
		{
			return false;
		}

		var gameSettings = ReadStrings(answer, "gameSettings");
		var properties = ReadStrings(answer, "apiProperties");
		object sale, saleExpiry, useBadge, eventToken;
		answer.TryGetValue("eventToken", out eventToken);
		answer.TryGetValue("sale", out sale);
		answer.TryGetValue("saleExpiry", out saleExpiry);
		answer.TryGetValue("useBadge", out useBadge);

		DateTime expiry = new DateTime(0, DateTimeKind.Utc);
		if (gameSettings == null || properties == null || (sale != null && !(sale is string)) || (useBadge != null && !(useBadge is bool))
			|| (saleExpiry != null && !(saleExpiry is string && DateTime.TryParse((string)saleExpiry, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out expiry))))
		{
			return false;
		}

		GameSettings = gameSettings;
		apiProperties = properties;
		Sale = (string)sale ?? "";
		SaleExpiry = DateTime.SpecifyKind(expiry, DateTimeKind.Utc);
		UseBadge = useBadge != null && (bool)useBadge;
		if (eventToken is string)
		{
			LanvoRix.EdwinServerEventHandler.ReceivedEventToken((string)eventToken);
		}
		return true;
	}

	//The strings of an object field (numbers and booleans as their JSON text), an empty dictionary when it is missing, null when it is not an object
	private static Dictionary<string, string> ReadStrings(Dictionary<string, object> answer, string key)
	{
		object value;
		if (!answer.TryGetValue(key, out value) || value == null)
		{
			return new Dictionary<string, string>();
		}

		var obj = value as Dictionary<string, object>;
		if (obj == null)
		{
			return null;
		}

		var strings = new Dictionary<string, string>();
		foreach (var entry in obj)
		{
			if (entry.Value is bool)
			{
				strings[entry.Key] = (bool)entry.Value ? "true" : "false";
			}
			else if (entry.Value is double)
			{
				strings[entry.Key] = ((double)entry.Value).ToString(CultureInfo.InvariantCulture);
			}
			else if (entry.Value is string)
			{
				strings[entry.Key] = (string)entry.Value;
			}
		}
		return strings;
	}
}
