/*
 * Tests the boot sequence. App.Start(boot: false) builds the systems without booting them, so a
 * test can subscribe to events or write saved preferences before Player.Boot runs start-up. Each
 * test then checks what boot did.
 */
using NorveZo.Systems;
using Remoting;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>Start-up with the example's assets.</summary>
    public class StartupTests
    {
        [Fact]
        public void Boot_limits_the_frame_rate_starts_ThreadSync_and_gets_the_licence_check_refused()
        {
            var systems = App.Start(boot: false);
            string error = null;
            systems.LicenseSystem.OnError += e => error = e;
            Player.Boot();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.True(ThreadSync.Instance != null);
            Assert.True(systems.LicenseSystem.IsLicenseChecking);
            Assert.True(Player.RunUntil(() => systems.LicenseSystem.IsLicenseChecked));
            Assert.False(systems.LicenseSystem.IsLicenseValid);
            Assert.Equal("IsNotActivated", error);
            Assert.False(RemoteConfigUtility.Fetched);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void A_limit_saved_off_stays_off_at_boot()
        {
            App.Start(boot: false);
            // This is written between Start and Boot so that boot reads a saved limit of 0. The
            // expected target rate is then -1 rather than 60.
            PlayerPrefs.SetInt("PerformanceSystem_IsLimitOn", 0);
            Player.Boot();
            Assert.Equal(-1, Application.targetFrameRate);
            Assert.False(AppSystems.Instance.PerformanceSystem.IsLimitOn);
        }
    }
}
