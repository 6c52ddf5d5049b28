/*
 * Receives a toast's show, hide and FilyOut notifications, each given that toast.
 */
using UnityEngine;

namespace com.norvevik.ui.entity
{
	public interface IToastEvent
	{
		void OnToastShowed(Toast t);
		void OnToastHided(Toast t);
		void OnToastFilyOut(Toast t);
	}
}
