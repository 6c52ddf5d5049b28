using UnityEngine;

namespace com.norvevik.util
{
    /// <summary>
    /// Holds the card sprites set on it in the scene (names like "card_2_11", see
    /// AssertUtil.GetPokeSprite). Instance is set in Awake.
    /// </summary>
    public class PokeSpriteManager : MonoBehaviour
    {
        public static PokeSpriteManager Instance { get; private set; }

        public Sprite[] Sprites;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The first sprite with this name, or null.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (Sprites != null)
            {
                foreach (Sprite sp in Sprites)
                {
                    if (sp != null && sp.name == name)
                    {
                        return sp;
                    }
                }
            }
            return null;
        }
    }
}
