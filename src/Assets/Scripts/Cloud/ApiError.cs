namespace IXBERO.Cloud
{
	/// <summary>
	/// What went wrong with a call to the cloud.
	/// </summary>
	public class ApiError
	{
		public int Status { get; set; }
		public string Error { get; set; }
		public int ErrorCode { get; set; }
		public bool ServerError { get; set; }
		public bool NoInternet { get; set; }
	}
}
