using LuaInterface;
using com.norvevik.util;

namespace com.norvevik.luacore
{
	// Lua文件加载器：优先读热更新下载到外部目录的Lua，没有再读包内的
	public class LuaLoader : LuaFileUtils
	{
		/// <summary>
		/// fileName is relative to the Lua folder, e.g. "main.lua" or "scene/LoginScene.lua".
		/// The hot-updated copy under the external path wins over the bundled one; with
		/// AppConfig.EnableAssetsLuaPath only the bundled copy is read. Null when neither exists.
		/// </summary>
		public override byte[] ReadFile(string fileName)
		{
			string path = AppConfig.LuaDir + "/" + fileName;
			if (!AppConfig.EnableAssetsLuaPath && FileUtil.ExistsExternal(path))
			{
				return FileUtil.ReadExternalBytes(path);
			}
			return FileUtil.ReadInternalBytes(path);
		}
	}
}
