using LuaInterface;

namespace com.norvevik.luacore
{
	// lua脚本组件的基类：子类只需重写需要的钩子
	public class LuaBehaviour : aLuaBehaviour
	{
		// The table goes to Lua as it is; subclasses that need more fields can set them here.
		protected override LuaTable onInitTable(LuaTable tb)
		{
			return tb;
		}

		// The C# hooks run when the Lua function of the same name is missing or returns
		// nothing/false. Nothing to add here; subclasses override what they need.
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
}
