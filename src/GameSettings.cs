/*
 * Declares endpoint string constants for download, inquiry and service status, version checks
 * split by iOS and Android, and JSON lists for asset bundles, serial codes and events, with
 * release and debug variants for the version checks and the lists.
 */
using UnityEngine;

public class GameSettings {

	public const string Download_Url			= "";
	public const string Inquiry_Url			= "";
	public const string VersionCheck_Url_Ios_Release			= "";
	public const string VersionCheck_Url_Android_Release		= "";
	public const string VersionCheck_Url_Ios_Debug			= "";
	public const string VersionCheck_Url_Android_Debug		= "";
	public const string ServiceStatus_Url			= "";
	public const string AssetBundleList_JsonUrl_Release	= "";
	public const string AssetBundleList_JsonUrl_Debug	= "";
	public const string SerialCode_JsonUrl_Release	= "";
	public const string SerialCode_JsonUrl_Debug	= "";
	public const string EventList_JsonUrl_Release			= "";
	public const string EventList_JsonUrl_Debug			= "";
}
