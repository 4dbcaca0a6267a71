/*
 * Tracking event holding a category, action, label and numeric value. Values come from the
 * constructor and only subclasses can change them; the parameterless form leaves nulls and 0.
 */
namespace LanvoRix.Tracking
{
    public class GoogleEvent : ITrackingEvent
    {
        public GoogleEvent()
        {
        }

        public GoogleEvent(string cat, string action, string label, long value)
        {
            Category = cat;
            Action = action;
            Label = label;
            Value = value;
        }

        public string Category { get; protected set; }
        public string Action { get; protected set; }
        public string Label { get; protected set; }
        public long Value { get; protected set; }
    }
}
