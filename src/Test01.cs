/*
 * MonoBehaviour whose Start only checks whether its transform is a RectTransform.
 */
using LuaInterface;
using com.norvevik.luacore;

using UnityEngine;
using UnityEngine.UI;

public class Test01 : MonoBehaviour
{
	void Start()
	{
		// Also work 
		if (transform is RectTransform)
        {
		}
	}
}
