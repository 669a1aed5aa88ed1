using UnityEngine;

namespace SellaVan.Util
{
    /// <summary>
    /// The scene's one T: found in the scene, or else created on a new GameObject.
    /// </summary>
    public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    Debug.Log("Generate new " + typeof(T).Name);
                    instance = (new GameObject(typeof(T).Name)).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
