/*
 * Holds the app's subsystem implementations in one asset and starts them when the app loads. The
 * fields are interface types, so they rely on Odin's serializer, because Unity's own serializer
 * cannot store interface references. Init runs once through RuntimeInitializeOnLoadMethod and
 * initializes only the systems that are set, as the null-conditional calls skip empty fields. Each
 * system is initialized before the system it is handed to: the web system before the data system,
 * and the data system before the edit-mode system.
 */
using NorveZo.Serialization;
using NorveZo.Systems.Data;
using NorveZo.Systems.EditMode;
using NorveZo.Systems.License;
using NorveZo.Systems.PlayMode;
using NorveZo.Systems.Performance;
using NorveZo.Systems.Save;
using NorveZo.Systems.Web;
using Sirenix.Serialization;
using UnityEngine;
using Utils;

namespace NorveZo.Systems {
    [CreateAssetMenu(menuName = "NorveZo/AppSystems", fileName = "AppSystems")]
    public class AppSystems : SingletonScriptableObject<AppSystems> {
        [OdinSerialize] public IPerformanceSystem PerformanceSystem;
        [OdinSerialize] public IDataSystem DataSystem;
        [OdinSerialize] public IEditModeSystem EditModeSystem;
        [OdinSerialize] public IPlayModeSystem PlayModeSystem;
        [OdinSerialize] public ISaveSystem SaveSystem;
        [OdinSerialize] public IDataSerializer Serializer;
        [OdinSerialize] public IDataDeserializer Deserializer;
        [OdinSerialize] public ILicenseSystem LicenseSystem;
        [OdinSerialize] public IWebSystem WebSystem;

        /// <summary>
        /// PlayModeSystem, SaveSystem, Serializer and Deserializer get no Initialize call here.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Init() {
            Instance.PerformanceSystem?.Initialize();
            Instance.WebSystem?.Initialize();
            Instance.LicenseSystem?.Initialize();
            Instance.DataSystem?.Initialize(Instance.WebSystem);
            Instance.EditModeSystem?.Initialize(Instance.DataSystem);
        }
    }
}
