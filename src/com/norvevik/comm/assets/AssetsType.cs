namespace com.norvevik.comm.assets
{
	/// <summary>
	/// Kind of an asset in a bundle, told by its file suffix (see AssetBundleManager).
	/// </summary>
	public enum AssetsType {
		/** .unity */
		Scene,
		/** .prefab */
		Prefab,
		/** .jpg .jpeg .png */
		Sprite,
		/** .anim */
		Animation,
		/** animator controller */
		Animator,
		/** 其它文件 */
		Bytes
	}
}
