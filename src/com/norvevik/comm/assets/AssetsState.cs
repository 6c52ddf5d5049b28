namespace com.norvevik.comm.assets
{
	/// <summary>
	/// Load state of a bundle or asset. UNLOAD is the state before loading and again after
	/// release; USED counts as loaded; UNEXISTS marks a file that could not be found or read.
	/// </summary>
	public enum AssetsState {
		UNLOAD,
		LOADED,
		USED,
		UNEXISTS
	}
}
