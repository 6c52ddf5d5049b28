using LuaInterface;
using com.norvevik.luacore;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With no body in its callbacks, this component changes nothing when attached.
/// </summary>
public class WebViewConllect : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
