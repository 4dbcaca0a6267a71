namespace IXBERO.Cloud
{
	/// <summary>
	/// Yielded by a cloud routine to end its CloudRequest with this result.
	/// </summary>
	public class YieldResult<R>
	{
		public YieldResult(R result)
		{
			Result = result;
		}

		public R Result { get; private set; }
	}
}
