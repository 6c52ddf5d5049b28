/*
 * Subclass of LuaBehaviour that overrides four lifecycle hooks, each with an empty body.
 */
using com.norvevik.luacore;

// 为主场景特殊设定的GameObject对象
// 这些脚本是把“ UI和逻辑分离 ”时生成的。
public class Temp : LuaBehaviour
{
	protected override void OnAwaked()
	{
	}

	protected override void OnStarted()
	{
	}

	protected override void OnUpdated()
	{
	}

	protected override void OnDestroied()
	{
	}
}
