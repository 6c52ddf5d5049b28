/*
 * Enumerates socket client and server event kinds, including connection changes, received data and
 * listen errors.
 */
using UnityEngine;

namespace com.norvevik.comm.net
{
	public enum SocketEventType {

		/**
		 * 	连接成功后，触发Connected事件
		 */
		OnConnected,
		/**
		 * 成功断开后，触发Disconnected事件
		 */
		OnDisconnected,
		/**
		 * 关闭Socket后，触发Closed事件
		 */
		OnClosed,
		OnReceived,
		OnServerStarted,
		OnServerClosed,
		OnListenError
	}
}
