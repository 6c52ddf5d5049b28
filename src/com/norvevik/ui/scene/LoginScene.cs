/*
 * Login scene component whose Start override only calls BaseScene's Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.norvevik.ui.scene
{
    public class LoginScene : BaseScene
    {
        protected override void Start()
        {
            base.Start();
        }
    }
}
