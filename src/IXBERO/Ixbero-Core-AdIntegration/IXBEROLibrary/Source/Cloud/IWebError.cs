namespace IXBERO.Cloud
{
	/// <summary>
	/// Why a web request failed.
	/// </summary>
	public interface IWebError
	{
		System.Exception InnerException { get; }
		string ErrorMessage { get; }
	}
}
