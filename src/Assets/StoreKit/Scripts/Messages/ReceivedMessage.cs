using System;
using System.Collections.Generic;
using System.Globalization;

namespace IXBERO.Cloud
{
    /// <summary>
    /// Message as read from the server. Setters are private, so properties are filled only through
    /// FromJson.
    /// </summary>
    public class ReceivedMessage : IReceivedMessage
    {
        public ReceivedMessage()
        {
        }

        /// <summary>
        /// Gets the message uuid.
        /// </summary>
        /// <value>The message uuid.</value>
        public string MessageUuid { get; private set; }

        /// <summary>
        /// Gets the sender's account uuid
        /// </summary>
        /// <value>The sender's account uuid</value>
        public string FromAccountUuid { get; private set; }

        /// <summary>
        /// Gets the sender's installation uuid
        /// </summary>
        /// <value>The sender's installation uuid.</value>
        public string FromInstallUuid { get; private set; }

        /// <summary>
        /// Gets the data - this will be json-serializable in type
        /// </summary>
        /// <value>The data.</value>
        public IDictionary<string, object> Data { get; private set; }

        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>The type of the message.</value>
        public string MessageType { get; private set; }

        /// <summary>
        /// Gets the created date.
        /// </summary>
        /// <value>When the action was created.</value>
        public DateTime CreatedAt { get; private set; }

        /// <summary>
        /// Gets the version of the message.
        /// NOTE: You will need to provide this version when doing any update to the message. If you dont you will get concurrent modification errors
        /// </summary>
        /// <value>The message version.</value>
        public int Version { get; private set; }

        /// <summary>
        /// Returns null when json is not a Dictionary&lt;string, object&gt; or has no messageUuid.
        /// Once messageUuid is present, the other six keys are required. A missing key throws
        /// KeyNotFoundException, and a value of another type throws InvalidCastException.
        /// </summary>
        public static ReceivedMessage FromJson(object json)
        {
            if (json is Dictionary<string, object>)
            {
                var dictJson = (Dictionary<string, object>)json;
                if (dictJson.ContainsKey("messageUuid"))
                {
                    var message = new ReceivedMessage();
                    message.MessageUuid = (string)dictJson["messageUuid"];
                    message.MessageType = (string)dictJson["messageType"];
                    message.Data = (IDictionary<string, object>)dictJson["data"];
                    message.FromAccountUuid = (string)dictJson["fromAccountUuid"];
                    message.FromInstallUuid = (string)dictJson["fromInstallUuid"];
                    // The version has to arrive boxed as a double. Convert.ToInt32 then rounds to
                    // the nearest integer, so 3.0 gives 3.
                    message.Version = Convert.ToInt32((double)dictJson["version"]);
                    // RoundtripKind keeps the zone marker. A trailing Z gives Kind Utc, an offset
                    // gives Local, and no zone gives Unspecified.
                    message.CreatedAt = DateTime.Parse((string)dictJson["createdAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

                    return message;
                }
            }

            return null;
        }
    }
}
