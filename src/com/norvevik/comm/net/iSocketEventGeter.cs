/*
 * Defines a source from which socket events are fetched one at a time.
 */
namespace com.norvevik.comm.net
{
	public interface iSocketEventGeter
	{
		SocketEvent GetSocketEvent();
	}
}
