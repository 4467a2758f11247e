/*
 * Serializable structs that pair a remote config key with an inspector default. Reading Value
 * queries RemoteConfigUtility each time. Because the default is passed by reference, a successful
 * lookup also overwrites the stored default. Setting Value changes only that default, which is
 * replaced on the next read once a fetch has succeeded and the key exists. As structs, copies keep
 * their own defaults.
 */
using System;
using UnityEngine;

namespace Remoting
{
    [Serializable]
    public struct RemoteFloat
    {
        [SerializeField]
        public string VarKey;

        [SerializeField]
        float _defaultValue;

        public float Value
        {
            // E.g. a default of 1.5 with a fetched value of 2 returns 2 and leaves _defaultValue
            // at 2.
            get => RemoteConfigUtility.GetFloat(VarKey, ref _defaultValue);
            set => _defaultValue = value;
        }
    }
    [Serializable]
    public struct RemoteInt
    {
        [SerializeField]
        public string VarKey;

        [SerializeField]
        int _defaultValue;

        public int Value
        {
            get => RemoteConfigUtility.GetInt(VarKey, ref _defaultValue);
            set => _defaultValue = value;
        }
    }

    [Serializable]
    public struct RemoteBool
    {
        [SerializeField]
        public string VarKey;

        [SerializeField]
        bool _defaultValue;

        public bool Value
        {
            get => RemoteConfigUtility.GetBool(VarKey, ref _defaultValue);
            set => _defaultValue = value;
        }
    }

    [Serializable]
    public struct RemoteString
    {
        [SerializeField]
        public string VarKey;

        [SerializeField]
        string _defaultValue;

        public string Value
        {
            get => RemoteConfigUtility.GetString(VarKey, ref _defaultValue);
            set => _defaultValue = value;
        }
    }
} // Remoting
