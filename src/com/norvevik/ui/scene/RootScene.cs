/*
 * Root scene component that takes all its behaviour from BaseScene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.norvevik.ui.scene
{
    public class RootScene : BaseScene
    {
    }
}
