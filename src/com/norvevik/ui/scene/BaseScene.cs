using UnityEngine;
using com.norvevik.luacore;
using com.norvevik.util;

namespace com.norvevik.ui.scene
{
    /// <summary>
    /// Root component of a Lua-scripted scene (module "scene.&lt;ClassName&gt;"). On Start the
    /// toast, dialog and loading overlays move under this scene's root, as EnterScene.OnStarted
    /// does for the boot scene, so a new scene reuses them instead of creating second ones.
    /// SetDialogNode is NoToLua, so this has to happen on the C# side.
    /// </summary>
    public class BaseScene : LuaBehaviour
    {
        protected override void Start()
        {
            Transform root = transform.root;
            ToastUtil.SetToastNode(root);
            DialogUtil.SetDialogNode(root);
            LoadingUtil.SetLoadingNode(root);
            // 然后执行lua的Start
            base.Start();
        }
    }
}
