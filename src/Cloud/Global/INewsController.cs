using System.Collections.Generic;
using UnityEngine;

namespace IXBERO.Cloud
{
    /// <summary>
    /// Controller providing news and updates from the global network fo games built with this framework
    /// </summary>
    public interface INewsController
    {
        /// <summary>
        /// Is fired, when new unread messages are in the inbox
        /// </summary>
        event NewsInboxChangedEventHandler NewsInboxChangedEvent;

        /// <summary>
        /// Gets a list of all news messages
        /// </summary>
        IList<INewsMessage> NewsInbox { get; }

        /// <summary>
        /// Gets the total count of unread messages
        /// </summary>
        int UnreadNewsMessagesCount { get; }

        /// <summary>
        /// Mark an INewsMessage as read
        /// </summary>
        /// <param name="message">The INewsMessage object to mark as read.</param>
        void MarkAsRead(INewsMessage message);
    }
}
