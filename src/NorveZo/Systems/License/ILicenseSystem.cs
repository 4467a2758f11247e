/*
 * Declares license registration by code and license checking, with checked, checking and valid
 * flags and success and error-message events.
 */
using System;
using UnityEngine;

namespace NorveZo.Systems.License
{
    public interface ILicenseSystem
    {
        bool IsLicenseChecked { get; }
        bool IsLicenseChecking { get; }
        bool IsLicenseValid { get; }

        event Action OnSuccess;
        event Action<string> OnError;

        void Initialize();
        void RegisterLicense(string code);
        void CheckLicense();
    }
}
