/*
 * Game scene component whose Start only defers to BaseScene's Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.norvevik.ui.scene
{
    public class GameScene : BaseScene
    {

        protected override void Start()
        {
            base.Start();
        }
    }
}
