using UnityEngine;
namespace com.norvevik.ui.entity
{
	/// <summary>
	/// Implemented by whatever must react when a dialog finishes showing or is closed.
	/// </summary>
	public interface OnDialogEvent
	{
		/** 弹窗显示完成  */
		void OnDialogShowed ();
		/** 弹窗关闭  
		 *  返回false，表示弹窗不主动关闭
		 */
		bool OnDialogHided ();
	}
}
