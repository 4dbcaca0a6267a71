namespace IXBERO.Cloud
{
	/// <summary>
	/// A request to the web.
	/// </summary>
	public interface IWebRequest
	{
	}
}
