using System.Collections;

namespace com.norvevik.comm.assets
{
	/// <summary>
	/// An asynchronous bundle load. Yield it from a coroutine, or call MoveNext once a frame: it
	/// returns false once the load is finished, then IsDown is set and Error tells a failure.
	/// </summary>
	public interface LoadAnsyOperation : IEnumerator {
		float Progress { get; }
		bool IsDown { get; }
		string Error { get; }
	}
}
