namespace IXBERO.Cloud.Boomlagoon.JSON {
    /// <summary>
    /// Type of a JSON value.
    /// </summary>
    public enum JSONValueType {
        /// <summary>
        /// One member per JSON value kind. Null is a type of its own, not an absent value.
        /// </summary>
        String,
        Number,
        Object,
        Array,
        Boolean, // true or false
        Null
    }
}
