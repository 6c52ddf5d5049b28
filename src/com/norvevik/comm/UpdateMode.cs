namespace com.norvevik.comm
{
	/// <summary>
	/// How an update is applied. NONE is the value before any check has set one. The check
	/// json's updateMode numbers 3, 4 and 5 give FORCE, DIALOG and BACKGROUND (see Updater).
	/// </summary>
	public enum UpdateMode {
		NONE,
		/** 本地已是最新版本 */
		LATEST,
		/** 强制更新，显示进度 */
		FORCE,
		/** 弹窗询问是否更新 */
		DIALOG,
		/** 后台更新，不显示进度 */
		BACKGROUND
	}
}
