#pragma warning disable 618

namespace CrossSelling
{
	/// <summary>
	/// Checks if an application is installed on this device (Android / iOS)
	/// </summary>
	/// <param name="applicationId">The application id</param>
	/// <returns>True if the application is installed, false otherwise</returns>
	[System.Obsolete]
	public delegate bool IsAppInstalled( string applicationId );

	/// <summary>
	/// Opens an application in the app store (Android / iOS)
	/// </summary>
	/// <param name="applicationId">The application id</param>
	/// <param name="link">The link that the user clicked</param>
	/// <param name="referrer">An optional referrer string that will be passed to the store. Is also supposed to be automatically filtered through UTM detection services.</param>
	[System.Obsolete]
	public delegate void OpenAppInStore( string applicationId, string link, string referrer );
}
