namespace com.norvevik.comm
{
	/// <summary>
	/// Result of a check or of an update step, as Updater reports it to its OnUpdaterListener.
	/// </summary>
	public enum UpdateCode {
		SUCCESS,
		/** 本地或远程版本号不是以点分隔的数字 */
		VERSION_FORMAT_ERROR,
		/** 远程的updateMode或cancelMode无效 */
		OTHER_ERROR,
		/** 重试后仍取不到checkupdate的json */
		CHECK_UPDATE_ERROR,
		/** 本地project.manifest缺失或格式错误 */
		LOCAL_MANIFEST_INVALID,
		/** 远程project.manifest下载失败或格式错误 */
		DOWN_MANIFEST_ERROR,
		/** assets字段异常，或路径跑出外部目录 */
		ASSETS_FIELD_INVALID,
		/** 文件下载失败或MD5不符 */
		DOWN_FILE_ERRO
	}
}
