/*
 * Describes a received cloud message: sender install and account ids, version, type, creation time
 * and key-value payload.
 */
using System.Collections.Generic;

namespace IXBERO.Cloud {
    public interface IReceivedMessage {
        string MessageUuid { get; }
        string FromInstallUuid { get; }
        string FromAccountUuid { get; }
        int Version { get; }
        IDictionary<string, object> Data { get; }
        string MessageType { get; }
        System.DateTime CreatedAt { get; }
    }
}
