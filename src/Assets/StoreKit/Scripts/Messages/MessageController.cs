/*
 * Implements the messages API as coroutines, each wrapped in a CloudRequest by a public method:
 * listing the inbox, optionally filtered by type, marking as read, sending, updating and fetching
 * one message. Every coroutine starts by checking the shared _playerAccessToken and, if it has
 * expired, yields a new token request to the playername controller. It stores a successful result
 * for later calls and turns a failure into a MessageErrors value. It then formats a URL from the
 * templates below, yields an ApiRequest carrying the build version and game id, and maps network,
 * server and API errors to MessageErrors. Results and errors are handed back by yielding
 * YieldResult or YieldError objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXBERO.Storage;
using UnityEngine;

namespace IXBERO.Cloud
{
    /// <summary>
    /// An implementation of the messages API.
    /// </summary>
    public class MessageController : IMessageController
    {
        /// <summary>
        /// Passed to RequestPlayerAccessToken so the token fetched is requested for this resource
        /// name.
        /// </summary>
        private const string MessageResourceName = "messages";
        /// <summary>
        /// Each template is filled by String.Format with ServerUrl as {0} and the access token as
        /// the last placeholder. The token travels in the query string, so every URL has to be
        /// built after any token refresh.
        /// </summary>
        private const string AccountInboxCall = "{0}/messages/inbox/{1}/player/{2}?access_token={3}";
        private const string MarkAsReadCall = "{0}/messages/read/{1}/player/{2}?access_token={3}";
        private const string SendMessageCall = "{0}/messages/send?access_token={1}";
        private const string UpdateMessageCall = "{0}/messages/player/{1}/install/{2}/message/{3}?access_token={4}";
        /// <summary>
        /// Same template as UpdateMessageCall; the two calls differ by HTTP method, Get here versus
        /// Post for updates.
        /// </summary>
        private const string GetMessageCall = "{0}/messages/player/{1}/install/{2}/message/{3}?access_token={4}";
        /// <summary>
        /// Replaces AccountInboxCall whenever a non-empty messageType is given; the type fills {3}.
        /// </summary>
        private const string AccountInboxCallWithTag = "{0}/messages/inbox/{1}/player/{2}/tag/{3}?access_token={4}";

        private const string ServerUrl = "https://messages.example";

        private IPlayernameController _playernames;
        /// <summary>
        /// Starts as an empty AccessToken, whose HasExpired is true, so the first coroutine run
        /// always fetches a token. It is replaced after each successful refresh and then reused by
        /// every later call until it comes within 30 seconds of expiry.
        /// </summary>
        private IAccessToken _playerAccessToken = new AccessToken();
        string _quanoTroGameId = "";
        string _buildVersion = "";

        public MessageController(IPlayernameController playernames, string quanoTroGameId, int buildVersion)
        {
            _playernames = playernames;
            _quanoTroGameId = quanoTroGameId;
            // The build version is kept as text because it is only passed to ApiRequest; for
            // example 42 becomes "42".
            _buildVersion = buildVersion.ToString();
        }

        /// <summary>
        /// Requests the current user's message inbox. This returns all messages regardless of their type property.
        /// If this request succeeds with no messages in the inbox, result will contain an empty list.
        /// </summary>
        /// <returns>A CloudRequest whos Result will be the list of messages in the user's inbox</returns>
        public CloudRequest<List<IReceivedMessage>, MessageErrors?> Inbox()
        {
            // An empty type makes CoAccountInbox use the untagged inbox URL.
            return new CloudRequest<List<IReceivedMessage>, MessageErrors?>(CoAccountInbox(""));
        }

        /// <summary>
        /// Requests the messages for the current user. This request is filtered by the messageType
        /// parameter provided.
        /// If this request succeeds with no messages in the inbox, result will contain an empty list.
        /// </summary>
        /// <returns>A CloudRequest whos Result will be the list of messages in the user's inbox filtered by messageType</returns>
        public CloudRequest<List<IReceivedMessage>, MessageErrors?> Inbox(string messageType)
        {
            // A null or empty messageType also gives the unfiltered inbox, because CoAccountInbox
            // tests it with IsNullOrEmpty.
            return new CloudRequest<List<IReceivedMessage>, MessageErrors?>(CoAccountInbox(messageType));
        }

        /// <summary>
        /// Marks one message as read.
        ///
        /// Currently the return value of this does not reveal much, you just know it was successful
        /// </summary>
        /// <param name="message">Message.</param>
        /// <returns>A CloudRequest.</returns>
        public CloudRequest<MessageErrors?> MarkAsRead(IReceivedMessage message)
        {
            // On success the coroutine yields no result object; only failures are reported, as
            // YieldError values.
            return new CloudRequest<MessageErrors?>(CoMarkAsRead(message));
        }

        /// <summary>
        /// Sends the specified message.
        /// If this request has succeeded a new message will have been sent to the message recipient.
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="message">Message.</param>
        public CloudRequest<MessageErrors?> SendMessage(Message message)
        {
            return new CloudRequest<MessageErrors?>(CoSendMessage(message));
        }

        /// <summary>
        /// Updates the message.
        /// New data will be stored on the server for the provided message.
        /// Note that if your `IReceivedMessage` is stale and the server already has a more up to date version your call
        /// will fail, and you will need to retry with the updated data.
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="message">Message. The message to be updated</param>
        /// <param name="updatedData">Updated data. The new json-serializable data to be stored on the server</param>
        public CloudRequest<MessageErrors?> UpdateMessage(IReceivedMessage message, IDictionary<string, object> updatedData)
        {
            // The request body carries message.Version. An API error code 807 is reported as
            // MessageErrors.ConcurrencyError, which the caller can answer by fetching the message
            // again with GetMessage and retrying.
            return new CloudRequest<MessageErrors?>(CoUpdateMessage(message, updatedData));
        }

        /// <summary>
        /// Gets the latest version of a that is on the server.
        /// Useful to detect if a message has been updated in a way you are not aware of
        /// </summary>
        /// <returns>The latest version of the message</returns>
        /// <param name="message">Message.</param>
        public CloudRequest<IReceivedMessage, MessageErrors?> GetMessage(IReceivedMessage message)
        {
            return new CloudRequest<IReceivedMessage, MessageErrors?>(CoGetMessage(message));
        }

        /// <summary>
        /// Publishes all known AccountMessages.
        /// Currently this always returns an empty list.
        /// </summary>
        /// <value>The account messages.</value>
        public List<IReceivedMessage> AccountMessages
        {
            get
            {
                // The warning is logged on every read, and each read returns a new empty list; the
                // private setter ignores its value.
                Debug.LogWarning("TODO. MessageController.AccountMessages not yet done!");
                return new List<IReceivedMessage>();
            }
            private set
            {}
        }

        #region Coroutines

        IEnumerator CoUpdateMessage(IReceivedMessage message, IDictionary<string, object> updatedData)
        {
            // This token refresh block is repeated in every coroutine below; a change to the
            // refresh or error mapping must be made in all five.
            if (_playerAccessToken.HasExpired)
            {
                // Refresh player token
                var requestToken = _playernames.RequestPlayerAccessToken(MessageResourceName);
                // Yielding the request lets the coroutine runner wait for it to finish before
                // Result or Error is read.
                yield return requestToken;
                if (requestToken.Result != null)
                {
                    _playerAccessToken = requestToken.Result;
                }
                else
                {
                    // Reading Error.Value requires Error to hold a value whenever Result is null;
                    // otherwise Nullable.Value throws InvalidOperationException.
                    switch (requestToken.Error.Value)
                    {
                        case PlayernameErrors.NoInternet:
                            yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                            break;
                        case PlayernameErrors.LostValidRefreshToken:
                            yield return new YieldError<MessageErrors?>(MessageErrors.PlayernamesNotLoggedIn);
                            break;
                        default:
                            yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                            break;
                    }
                }
            }

            // Built after the refresh block so the newest token is placed in the URL. The path
            // holds PlayerUuid, InstallUuid and the message uuid in that order.
            var url = String.Format(UpdateMessageCall, ServerUrl, _playernames.PlayerUuid, _playernames.InstallUuid, message.MessageUuid, _playerAccessToken.Token);
            // The encoded string is used only to check that updatedData is JSON-encodable, shown
            // by a non-null result. The dictionary itself goes into the body below.
            var jsonData = Json.Encode(updatedData);
            if (jsonData == null)
            {
                Debug.LogError("IMessageController.UpdateMessage was called with invalid json!");
                yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
            }

            // The body has the message's version, the new data and an eight-character random
            // string from randomChars, for example "aZ3k9QpB". A fresh string is generated on each
            // call.
            var json = new Dictionary<string, object> { { "version", message.Version }, { "data", updatedData }, { "hash", randomChars()} };
            // The dictionary body, the build version and the game id are handed to
            // ApiRequest.Post.
            var request = ApiRequest.Post(url, json, _buildVersion, _quanoTroGameId);
            yield return request;

            // Only the error path is handled; a successful update yields nothing further.
            if (request.Error != null)
            {
                if (request.Error.NoInternet)
                {
                    yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                }
                else if (request.Error.ServerError)
                {
                    Debug.LogError("Server error in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
                else if (request.Error.ErrorCode == 807)
                {
                    // Concurrent modification exception!
                    yield return new YieldError<MessageErrors?>(MessageErrors.ConcurrencyError);
                }
                else
                {
                    Debug.LogWarning("Api call failed in FriendsController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
        }

        /// <summary>
        /// Fetches the server's current copy of one message so a caller can compare its Version
        /// with the copy it holds.
        /// </summary>
        public IEnumerator CoGetMessage(IReceivedMessage message)
        {
            if (_playerAccessToken.HasExpired)
            {
                // Refresh player token
                var requestToken = _playernames.RequestPlayerAccessToken(MessageResourceName);
                yield return requestToken;
                if (requestToken.Result != null)
                {
                    _playerAccessToken = requestToken.Result;
                }
                else
                {
                    switch (requestToken.Error.Value)
                    {
                        case PlayernameErrors.NoInternet:
                            yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                            break;
                        case PlayernameErrors.LostValidRefreshToken:
                            yield return new YieldError<MessageErrors?>(MessageErrors.PlayernamesNotLoggedIn);
                            break;
                        default:
                            yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                            break;
                    }
                }
            }

            // Unlike the inbox calls, this path puts PlayerUuid before InstallUuid, matching
            // UpdateMessageCall.
            var url = String.Format(GetMessageCall, ServerUrl, _playernames.PlayerUuid, _playernames.InstallUuid, message.MessageUuid, _playerAccessToken.Token);
            var request = ApiRequest.Get(url, _buildVersion, _quanoTroGameId);
            yield return request;

            if (request.Result != null)
            {
                var validJson = false;
                // The response Data is turned into a string and decoded again; validJson is set
                // through the ref argument and tells a parse failure apart from a valid result.
                var json = Json.Decode(request.Result.Data.ToString(), ref validJson);
                if (validJson)
                {
                    // ReceivedMessage.FromJson returns null for a non-dictionary or one lacking
                    // messageUuid. Missing or wrongly typed other fields make its casts throw
                    // instead.
                    ReceivedMessage updatedMessage = ReceivedMessage.FromJson(json);
                    if (updatedMessage != null)
                    {
                        yield return new YieldResult<IReceivedMessage>(updatedMessage);
                    }
                    else
                    {
                        Debug.LogError(String.Format("Api call {0} return unexpected json!", GetMessageCall));
                        yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                    }
                }
                else
                {
                    Debug.LogError(String.Format("Api call {0} return unexpected json!", GetMessageCall));
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
            else
            {
                // Assumes Error is set whenever Result is null; NoInternet is checked first, then
                // ServerError, and any other failure becomes GeneralError.
                if (request.Error.NoInternet)
                {
                    yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                }
                else if (request.Error.ServerError)
                {
                    Debug.LogError("Server error in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
                else
                {
                    Debug.LogWarning("Api call failed in FriendsController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
        }

        /// <summary>
        /// The empty default means no type filter; both public Inbox overloads pass their argument
        /// straight through.
        /// </summary>
        IEnumerator CoAccountInbox(string messageType = "")
        {
            if (_playerAccessToken.HasExpired)
            {
                // Refresh player token
                var requestToken = _playernames.RequestPlayerAccessToken(MessageResourceName);
                yield return requestToken;
                if (requestToken.Result != null)
                {
                    _playerAccessToken = requestToken.Result;
                }
                else
                {
                    switch (requestToken.Error.Value)
                    {
                        case PlayernameErrors.NoInternet:
                            yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                            break;
                        case PlayernameErrors.LostValidRefreshToken:
                            yield return new YieldError<MessageErrors?>(MessageErrors.PlayernamesNotLoggedIn);
                            break;
                        default:
                            yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                            break;
                    }
                }
            }

            // Always built first and then replaced when a type filter is given. Both inbox
            // templates put InstallUuid at {1} and PlayerUuid at {2}.
            var url = String.Format(AccountInboxCall,
                ServerUrl, _playernames.InstallUuid, _playernames.PlayerUuid, _playerAccessToken.Token);

            if (!String.IsNullOrEmpty(messageType))
            {
                url = String.Format(AccountInboxCallWithTag,
                    ServerUrl, _playernames.InstallUuid, _playernames.PlayerUuid, messageType, _playerAccessToken.Token);
            }

            var request = ApiRequest.Get(url, _buildVersion, _quanoTroGameId);
            yield return request;

            if (request.Result != null)
            {
                var validJson = false;
                var json = Json.Decode(request.Result.Data.ToString(), ref validJson);
                // The response must decode to a JSON object; a top-level array or a scalar falls
                // through to the error below.
                if (validJson && json is Dictionary<string, object>)
                {
                    var jsonDict = (Dictionary<string, object>)json;
                    if (jsonDict.ContainsKey("playerMessages"))
                    {
                        // MessagesFromJson returns null only when playerMessages is not a list. An
                        // empty list is a valid result, so an empty inbox yields an empty list
                        // rather than an error.
                        var messages = MessagesFromJson(jsonDict["playerMessages"]);
                        if (messages != null)
                        {
                            yield return new YieldResult<List<IReceivedMessage>>(messages);
                        }
                    }
                }

                // Covers a response that is not valid JSON, is not an object, lacks
                // playerMessages, or holds a non-list there.
                Debug.LogError(String.Format("Api call {0} return unexpected json!", GetMessageCall));
                yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
            }
            else
            {
                if (request.Error.NoInternet)
                {
                    yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                }
                else if (request.Error.ServerError)
                {
                    Debug.LogError("Server error in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
                else
                {
                    Debug.LogWarning("Api call failed in FriendsController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
        }

        /// <summary>
        /// Unlike UpdateMessage and GetMessage, the message is named in the POST body, not in the
        /// URL path.
        /// </summary>
        IEnumerator CoMarkAsRead(IReceivedMessage message)
        {
            if (_playerAccessToken.HasExpired)
            {
                // Refresh player token
                var requestToken = _playernames.RequestPlayerAccessToken(MessageResourceName);
                yield return requestToken;
                if (requestToken.Result != null)
                {
                    _playerAccessToken = requestToken.Result;
                }
                else
                {
                    switch (requestToken.Error.Value)
                    {
                        case PlayernameErrors.NoInternet:
                            yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                            break;
                        case PlayernameErrors.LostValidRefreshToken:
                            yield return new YieldError<MessageErrors?>(MessageErrors.PlayernamesNotLoggedIn);
                            break;
                        default:
                            yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                            break;
                    }
                }
            }

            var url = String.Format(MarkAsReadCall,
                ServerUrl, _playernames.InstallUuid, _playernames.PlayerUuid, _playerAccessToken.Token);

            // Only the message uuid is sent; the version is not, so this call never produces
            // ConcurrencyError.
            var json = new Dictionary<string, object> { {"messageUuid", message.MessageUuid} };
            var request = ApiRequest.Post(url, json, _buildVersion, _quanoTroGameId);
            yield return request;

            // If result true, otherwise error
            if (request.Error != null)
            {
                if (request.Error.NoInternet)
                {
                    yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                }
                else if (request.Error.ServerError)
                {
                    Debug.LogError("Server error in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
                else
                {
                    Debug.LogWarning("Api call failed in FriendsController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
        }

        /// <summary>
        /// The URL carries only the token; sender and recipient travel in the body.
        /// </summary>
        IEnumerator CoSendMessage(Message message)
        {
            if (_playerAccessToken.HasExpired)
            {
                // Refresh player token
                var requestToken = _playernames.RequestPlayerAccessToken(MessageResourceName);
                yield return requestToken;
                if (requestToken.Result != null)
                {
                    _playerAccessToken = requestToken.Result;
                }
                else
                {
                    switch (requestToken.Error.Value)
                    {
                        case PlayernameErrors.NoInternet:
                            yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                            break;
                        case PlayernameErrors.LostValidRefreshToken:
                            yield return new YieldError<MessageErrors?>(MessageErrors.PlayernamesNotLoggedIn);
                            break;
                        default:
                            yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                            break;
                    }
                }
            }

            var url = String.Format(SendMessageCall, ServerUrl, _playerAccessToken.Token);
            // The sender uuids are read from the playername controller when the coroutine runs.
            // The recipient, type and data come from the Message, whose Data must be
            // JSON-serializable.
            var json = new Dictionary<string, object> {
                { "data", message.Data },
                { "fromAccountUuid", _playernames.PlayerUuid },
                { "fromInstallUuid", _playernames.InstallUuid },
                { "toAccountUuid", message.ToAccountUuid },
                { "messageType", message.MessageType }
            };
            var request = ApiRequest.Post(url, json, _buildVersion, _quanoTroGameId);
            yield return request;

            if (request.Error != null)
            {
                if (request.Error.NoInternet)
                {
                    yield return new YieldError<MessageErrors?>(MessageErrors.NoInternet);
                }
                else if (request.Error.ServerError)
                {
                    Debug.LogError("Server error in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
                else
                {
                    Debug.LogWarning("Api call failed in MessageController: " + request.Error.Error);
                    yield return new YieldError<MessageErrors?>(MessageErrors.GeneralError);
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds an eight-character string, each character drawn by System.Random from the 62
        /// letters and digits below. That gives 62^8, about 2.18 × 10^14, possible values.
        /// </summary>
        private static string randomChars()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var stringChars = new char[8];
            System.Random random = new System.Random();

            for (int i = 0; i < stringChars.Length; i++)
            {
                stringChars[i] = chars[random.Next(chars.Length)];
            }

            return new string(stringChars);
        }

        /// <summary>
        /// Converts a decoded JSON list into messages. Entries for which ReceivedMessage.FromJson
        /// returns null are skipped, so [ {a valid message}, 5 ] yields a one-element list. A
        /// non-list argument returns null, which lets CoAccountInbox tell a malformed response from
        /// an empty inbox.
        /// </summary>
        private List<IReceivedMessage> MessagesFromJson(object json)
        {
            var jsonMessages = json as List<object>;
            if (jsonMessages != null)
            {
                var list = new List<IReceivedMessage>();
                foreach (var jsonMessage in jsonMessages)
                {
                    var message = ReceivedMessage.FromJson(jsonMessage);
                    if (message != null)
                    {
                        list.Add(message);
                    }
                }

                return list;
            }

            return null;
        }
    }
}
