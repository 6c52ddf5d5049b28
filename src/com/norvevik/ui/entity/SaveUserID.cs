/*
 * Keeps one user ID in Unity PlayerPrefs; SaveUser and GetUser share the "UserId" key.
 */
using UnityEngine;

namespace com.norvevik.ui.entity
{
    public class SaveUserID : MonoBehaviour
    {
        public SaveUserID() { }

        public void SaveUser(string value) 
        { 
            PlayerPrefs.SetString("UserId", value);
            // Writes to disk now rather than on application quit.
            PlayerPrefs.Save();
        }

        public string GetUser() 
        { 
            return PlayerPrefs.GetString("UserId");
        }
    }
}
