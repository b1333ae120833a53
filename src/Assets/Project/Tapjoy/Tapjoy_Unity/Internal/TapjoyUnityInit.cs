/*
 * Connects Unity's scene manager to the Tapjoy internal layer the first time any instance wakes.
 * Awake installs the Android API binding and forwards scene changes, loads and unloads to
 * UnityDependency. It also gives UnityDependency delegates for scene count, scene lookup and JSON
 * serialization. Scenes reach UnityDependency only as SceneCompat values built by Wrap.
 */
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances, so only the first Awake registers handlers. Without it, each
        /// new instance would add another set of scene event handlers.
        /// </summary>
        static bool initialized = false;

        void Awake()
        {
            if (!initialized)
            {
                initialized = true;
                ApiBindingAndroid.Install();
                SceneManager.activeSceneChanged += (Scene oldScene, Scene newScene) =>
                {
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                };
                SceneManager.sceneLoaded += (Scene scene, LoadSceneMode mode) =>
                {
                    // The load mode is passed on as its integer value.
                    UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
                };
                SceneManager.sceneUnloaded += (Scene scene) =>
                {
                    UnityDependency.OnSceneUnloaded(Wrap(scene));
                };

                UnityDependency.sceneCount = () => SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (int index) => Wrap(SceneManager.GetSceneAt(index));
                UnityDependency.ToJson = JsonUtility.ToJson;
            }
        }

        static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(scene,
                scene.IsValid(),
                scene.buildIndex,
                scene.name,
                scene.path);
        }
    }
}
