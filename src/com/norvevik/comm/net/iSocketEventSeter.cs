/*
 * Records a typed event for a socket client, with optional message and event.
 */
namespace com.norvevik.comm.net
{
	public interface iSocketEventSeter
	{
		void AddSocketEvent(SocketClient sc, SocketEventType type, string msg=null, SocketEvent se=null);
	}
}
