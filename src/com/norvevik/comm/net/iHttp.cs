/*
 * Declares coroutine-style HTTP operations; each returns an IEnumerator and reports through a
 * callback whose bool flags success, with text or raw bytes plus a length.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.norvevik.comm.net
{
	
	public interface iHttp
	{
		IEnumerator Get(string url, Action<bool,string> callback);
		IEnumerator Get(string url, Action<bool,byte[],int> callback);
		IEnumerator Post(string url, Dictionary<string,string> data, Action<bool,string> callback);
		IEnumerator Post(string url, Dictionary<string,string> data, Action<bool,byte[],int> callback);
		IEnumerator DownLoad(string url, string saveDir, string saveFileName,string suffix, Action<bool,string> callback);
	}
}
