namespace Boomlagoon.JSON
{
	/// <summary>
	/// Identifies the type of a given <see cref="JSONValue"/>
	/// </summary>
	public enum JSONValueType
	{
		/// <summary>
		/// Kinds of value a JSONValue can hold.
		/// </summary>
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}
}
