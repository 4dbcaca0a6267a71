/*
 * Declares a parameterless handler for changes to the news inbox.
 */
using UnityEngine;
using IXBERO.Cloud;

namespace IXBERO.Cloud {
    public delegate void NewsInboxChangedEventHandler();
}
