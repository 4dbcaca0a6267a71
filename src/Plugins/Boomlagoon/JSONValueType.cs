namespace Boomlagoon.JSON
{
	/// <summary>
	/// The kind of value a JSON node holds.
	/// </summary>
	public enum JSONValueType
	{
		/// <summary>
		/// String is 0 and thus the default; later values follow declaration order.
		/// </summary>
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
