/*
 * Dialog show and close callbacks, where the close result decides whether the dialog hides.
 */
using UnityEngine;
namespace com.norvevik.ui.entity
{
	public interface OnDialogEvent
	{
		/** 弹窗显示完成  */
		void OnDialogShowed ();
		/** 弹窗关闭  
		 *  返回true，表示下一个弹窗已在此显示，弹窗不关闭；返回false，弹窗隐藏
		 */
		bool OnDialogHided ();
	}
}
