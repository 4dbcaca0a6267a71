namespace IXBERO.Cloud
{
	/// <summary>
	/// Yielded by a cloud routine to end its CloudRequest with this error.
	/// </summary>
	public class YieldError<E>
	{
		public YieldError(E error)
		{
			Error = error;
		}

		public E Error { get; private set; }
	}
}
