/*
 * Turns a command, two ids and a length-bounded payload into outgoing bytes.
 */
namespace com.norvevik.comm.net
{
	public interface iPackData 
	{
		byte[] PackData(int cmd, int sid, int rid, byte[] data, int len);
	}
}
