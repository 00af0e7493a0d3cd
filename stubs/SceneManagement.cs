// Stand-in for Unity's scene management (UnityEngine.SceneManagement), not Unity's code: a scene
// is loaded on the next frame by the builder that the host registered with Engine.Register.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>
        /// The objects without a parent, those kept across loads included.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return Object.All.OfType<GameObject>().Where( g => g.transform.parent == null ).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }

        public static AsyncOperation LoadSceneAsync( string sceneName )
        {
            Engine.PendingScene = sceneName;
            return Engine.PendingLoad = new AsyncOperation();
        }

        internal static void Loaded( string scene )
        {
            if( sceneLoaded != null )
            {
                sceneLoaded( new Scene { name = scene }, LoadSceneMode.Single );
            }
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
