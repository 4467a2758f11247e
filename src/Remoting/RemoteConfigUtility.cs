/*
 * Starts a Unity Remote Config fetch before the first scene loads and serves typed values from the
 * fetched app config. Each getter takes the caller's value by reference as the fallback. Before a
 * successful fetch it returns that value unchanged. After one, it writes back the fetched value,
 * or keeps the fallback and logs a warning when the key is absent. The completion handler
 * unsubscribes itself and sets Fetched only on success.
 */
using Unity.RemoteConfig;
using UnityEngine;

namespace Remoting
{
    public static class RemoteConfigUtility
    {
        /// <summary>
        /// These types carry no fields, so the fetch is sent with empty user and app attributes.
        /// </summary>
        struct User
        {
        }

        struct App
        {
        }

        public static bool Fetched { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Fetch()
        {
            ConfigManager.FetchCompleted += OnFetchCompleted;
            Debug.Log("Fetching configs");
            ConfigManager.FetchConfigs(new User(), new App());
        }

        public static bool GetBool(string name, ref bool value)
        {
            // E.g. while Fetched is false, GetInt("x", ref v) with v = 5 returns 5 and leaves v
            // unchanged.
            if (!Fetched)
            {
                Debug.LogWarning("Getting unfetched variable " + name);
                return value;
            }

            // A missing key is only logged; the read below then falls back to value.
            if (!ConfigManager.appConfig.HasKey(name))
            {
                Debug.LogWarning("Key does not exist " + name);
            }

            value = ConfigManager.appConfig.GetBool(name, value);
            return value;
        }

        public static float GetFloat(string name, ref float value)
        {
            if (!Fetched)
            {
                Debug.LogWarning("Getting unfetched variable " + name);
                return value;
            }

            if (!ConfigManager.appConfig.HasKey(name))
            {
                Debug.LogWarning("Key does not exist " + name);
            }

            value = ConfigManager.appConfig.GetFloat(name, value);
            return value;
        }

        public static int GetInt(string name, ref int value)
        {
            if (!Fetched)
            {
                Debug.LogWarning("Getting unfetched variable " + name);
                return value;
            }

            if (!ConfigManager.appConfig.HasKey(name))
            {
                Debug.LogWarning("Key does not exist " + name);
            }

            value = ConfigManager.appConfig.GetInt(name, value);
            return value;
        }

        public static string GetString(string name, ref string value)
        {
            if (!Fetched)
            {
                Debug.LogWarning("Getting unfetched variable " + name);
                return value;
            }

            if (!ConfigManager.appConfig.HasKey(name))
            {
                Debug.LogWarning("Key does not exist " + name);
            }

            value = ConfigManager.appConfig.GetString(name, value);
            return value;
        }

        static void OnFetchCompleted(ConfigResponse response)
        {
            ConfigManager.FetchCompleted -= OnFetchCompleted;
            // A failed fetch leaves Fetched false. Because the handler is removed, no later result
            // reaches it unless Fetch runs again.
            Fetched = response.status == Unity.RemoteConfig.ConfigRequestStatus.Success;
            if (Fetched)
            {
                Debug.Log("Fetch success");
            }
        }
    } // RemoteConfigUtility
} // Remoting
