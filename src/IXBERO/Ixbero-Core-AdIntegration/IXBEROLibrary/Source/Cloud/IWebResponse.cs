namespace IXBERO.Cloud
{
	/// <summary>
	/// The answer to a web request: its body and HTTP status code.
	/// </summary>
	public interface IWebResponse
	{
		string Data { get; }
		int Code { get; }
	}
}
