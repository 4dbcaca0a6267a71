using System;

namespace IXBERO.Storage {
    /// <summary>
    /// Marks the fields of a state that are saved with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PersistentAttribute : Attribute {
    }
}
