using System;
using LicenseServer;
using NorveZo.Systems;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part for the app's scripts on the stand-ins (asset database, boot, the licence
    /// screen, the frame loop). With a key argument (ABCDE-FGHIJ-KLMNO-PQRST) it types the key and presses Accept.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            using var server = LicenseServerStandIn.Start();
            Assets.Build(server.Url);
            var license = AppSystems.Instance.LicenseSystem;
            license.OnError += error => Console.WriteLine($"Licence server answered: {error}");

            Player.Boot();
            Player.RunUntil(() => license.IsLicenseChecked || !license.IsLicenseChecking);
            var screen = LicenseScene.Build();
            Player.RunFrames(2);
            Console.WriteLine($"Licence checked: {license.IsLicenseChecked}, valid: {license.IsLicenseValid}; menu shown: {screen.ShownMenu}");

            if (args.Length > 0)
            {
                screen.Type(args[0].Split('-'));
                Console.WriteLine($"Key typed: {string.Join("-", Array.ConvertAll(screen.Fields, f => f.text))}; Accept interactable: {screen.Accept.interactable}");
                screen.Accept.OnPointerClick(new PointerEventData(EventSystem.current));
                Console.WriteLine($"Menu shown: {screen.ShownMenu}");
                Player.RunUntil(() => !license.IsLicenseChecking);
                Player.RunFrames(2);
                Console.WriteLine($"Licence valid: {license.IsLicenseValid}; menu shown: {screen.ShownMenu}");
            }
            return 0;
        }
    }
}
