/*
 * Converts received bytes and their length into an array of socket events.
 */
namespace com.norvevik.comm.net
{
	public interface iUnpackData 
	{
		SocketEvent[] UnackData(byte[] data, int len);
	}
}
