// Stand-in for Unity Remote Config (Unity.RemoteConfig): the config comes from the JSON object in the file that
// the environment variable REMOTE_CONFIG_FILE names. Not Unity Remote Config; see README.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Unity.RemoteConfig
{
    public enum ConfigRequestStatus { None, Failed, Success, Pending }

    public struct ConfigResponse
    {
        public ConfigRequestStatus status;
    }

    public class RuntimeConfig
    {
        readonly JsonElement root;

        internal RuntimeConfig(JsonElement root) => this.root = root;

        JsonElement? Get(string key)
            => root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out var value) ? value : (JsonElement?)null;

        public bool HasKey(string key) => Get(key).HasValue;

        public bool GetBool(string key, bool defaultValue = false)
            => Get(key) is JsonElement v && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) ? v.GetBoolean() : defaultValue;

        public float GetFloat(string key, float defaultValue = 0f)
            => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public int GetInt(string key, int defaultValue = 0)
            => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;

        public string GetString(string key, string defaultValue = "")
            => Get(key) is JsonElement v && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    public static class ConfigManager
    {
        public static event Action<ConfigResponse> FetchCompleted;

        public static RuntimeConfig appConfig { get; private set; } = new RuntimeConfig(default);

        static ConfigManager() => Player.Resetting += () =>
        {
            FetchCompleted = null;
            appConfig = new RuntimeConfig(default);
        };

        /// <summary>Reads the file now and answers on a later frame: Success, or Failed when it is unset, missing or not JSON.</summary>
        public static void FetchConfigs<T, T2>(T userAttributes, T2 appAttributes) where T : struct where T2 : struct
        {
            var status = ConfigRequestStatus.Failed;
            // Both attribute arguments are ignored and nothing goes over the network. The real
            // ConfigManager sends them to the Remote Config service for targeting.
            var path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    using var document = JsonDocument.Parse(File.ReadAllText(path));
                    if (document.RootElement.ValueKind == JsonValueKind.Object)
                    {
                        appConfig = new RuntimeConfig(document.RootElement.Clone());
                        status = ConfigRequestStatus.Success;
                    }
                }
            }
            catch (JsonException) { }
            Player.Later(() => FetchCompleted?.Invoke(new ConfigResponse { status = status }));
        }
    }
}
