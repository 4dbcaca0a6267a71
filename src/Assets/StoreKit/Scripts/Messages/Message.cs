using System.Collections.Generic;

namespace IXBERO.Cloud
{
    /// <summary>
    /// Outgoing message. The sender account and install uuids are not held here; MessageController
    /// adds them when sending.
    /// </summary>
    public class Message
    {
        public Message(string toAccountUuid, string messageType, IDictionary<string, object> data)
        {
            ToAccountUuid = toAccountUuid;
            MessageType = messageType;
            Data = data;
        }

        /// <summary>
        /// The data. Can be any form of json-serializable type object
        /// </summary>
        /// <value>The data to send in the message. Will be serialized in to Json format.</value>
        public IDictionary<string, object> Data { get; private set; }

        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>The type of the message.</value>
        public string MessageType { get; private set; }

        /// <summary>
        /// Gets the uuid of the user account to whom the message will be sent.
        /// </summary>
        /// <value>The account uuid. From playernames</value>
        public string ToAccountUuid { get; private set; }

        /// <summary>
        /// Builds the three-key payload. Data goes in as the same dictionary reference, so later
        /// changes to it show in the result. A null message throws NullReferenceException.
        /// </summary>
        public static IDictionary<string, object> ToJson(Message message)
        {
            var json = new Dictionary<string, object>();
            json.Add("messageType", message.MessageType);
            json.Add("data", message.Data);
            json.Add("toAccountUuid", message.ToAccountUuid);

            return json;
        }
    }
}
