namespace com.norvevik.comm
{
	/// <summary>
	/// Receives what Updater finds: the check result first, then, after StartUpdate, the start,
	/// progress (0..1), any failure and the end.
	/// </summary>
	public interface OnUpdaterListener
	{
		void OnCheckUpdated(UpdateCode code, UpdateMode mode, CancelModel cmode);
		void OnUpdateStart();
		void OnUpdateFailture(UpdateCode code, string msg);
		void OnUpdateProgress(float progress);
		void OnUpdateEnd(bool ok);
	}
}
