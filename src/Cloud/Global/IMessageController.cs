using System.Collections.Generic;

namespace IXBERO.Cloud
{
    /// <summary>
    /// Provides interaction with the Message API
    /// </summary>
    public interface IMessageController
    {
        /// <summary>
        /// Get all messages in the user's inbox of a specific type
        /// </summary>
        /// <param name="messageType">The type of message to receive</param>
        /// <returns>A list of messages or null, null when http request fails to process before timeout</returns>
        CloudRequest<List<IReceivedMessage>, MessageErrors?> Inbox(string messageType);

        /// <summary>
        /// Get all messages in the user's inbox with any type
        /// </summary>
        /// <returns>A list of messages or null, null when http request fails to process before timeout</returns>
        CloudRequest<List<IReceivedMessage>, MessageErrors?> Inbox();

        /// <summary>
        /// Mark a message as read in the cloud
        /// </summary>
        /// <param name="message">The message to mark as read</param>
        /// <returns>An enumerator representing the state of the call (null means success)</returns>
        CloudRequest<MessageErrors?> MarkAsRead(IReceivedMessage message);

        /// <summary>
        /// Update the data in a stored message
        /// </summary>
        /// <param name="message">The Message to update (it should already have it's MessageId filled in)</param>
        /// <param name="UpdatedData">The updated date to store in this message</param>
        /// <returns>An enumerator representing the state of the call (null means success)</returns>
        CloudRequest<MessageErrors?> UpdateMessage(IReceivedMessage message, IDictionary<string, object> UpdatedData);

        /// <summary>
        /// Get the updated version of the requested message
        /// </summary>
        /// <param name="message">The message to retrieve, identifies by the MessageId property</param>
        /// <returns>The updated message or null with a MessageError</returns>
        CloudRequest<IReceivedMessage, MessageErrors?> GetMessage(IReceivedMessage message);

        /// <summary>
        /// Send a message to a friend in your friends list
        /// </summary>
        /// <param name="message">The message to send</param>
        /// <returns>An enumerator representing the state of the call (null means success)</returns>
        CloudRequest<MessageErrors?> SendMessage(Message message);
    }
}
