/*
 * Two dialog modes with explicit values: the web view mode is 0 and the share dialog mode is 1.
 */
namespace NativeDialogModes {
	public enum eModes {
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
}
