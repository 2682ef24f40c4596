using UnityEngine;

namespace ZalviZo
{
    public static class SpawningHelpers
    {
        public static GameObject InstantiateUnderWithPrefabTransforms(GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent);
        }

        public static GameObject InstantiateUnderWithIdentityTransforms(GameObject prefab, Transform parent)
        {
            GameObject spawned = Object.Instantiate(prefab, parent);
            spawned.transform.localPosition = Vector3.zero;
            spawned.transform.localScale = Vector3.one;
            return spawned;
        }
    }

    public static class DebugLog
    {
        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }

    public delegate void ActivatorCallback();

    public static class ActivatorExtensions
    {
        /// <summary>
        /// Runs onBegin, sets the object active or inactive, then runs onActivated.
        /// </summary>
        public static void CustomActivate(this GameObject gameObject, bool active, ActivatorCallback onBegin = null, ActivatorCallback onActivated = null)
        {
            if (onBegin != null)
            {
                onBegin();
            }
            gameObject.SetActive(active);
            if (onActivated != null)
            {
                onActivated();
            }
        }
    }

    public static class OrientationHelper
    {
        /// <summary>
        /// Landscape when the camera's (with no camera, the screen's) width is greater than its height.
        /// </summary>
        public static DeviceOrientation GetOrientationFromTk2dCamera(tk2dCamera camera)
        {
            Vector2 size = camera != null ? camera.TargetResolution : new Vector2(Screen.width, Screen.height);
            return size.x > size.y ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait;
        }
    }
}
