using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Classes;
using Microsoft.Win32;

namespace Core
{
    /// <summary>
    /// Paths, identifiers and Steam data of this PC that the program shows or passes on.
    /// </summary>
    public static class AppForStrings
    {
        private const long SteamId64Base = 76561197960265728L;

        private static readonly string checkId = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();

        private static List<SteamAccount> steamAccounts;

        /// <summary>
        /// A blank 1×1 PNG, the avatar of an account that the server has no profile of.
        /// </summary>
        private const string BlankAvatar = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        public static string GetPath_Apps()
        {
            return Path.Combine(AppContext.BaseDirectory, "Apps") + Path.DirectorySeparatorChar;
        }

        public static string GetPath_Temp()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// The identifier of this check, the same for the whole run of the program.
        /// </summary>
        public static string GetCheckID()
        {
            return checkId;
        }

        private static string GetSteamPath()
        {
            return Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam")?.GetValue("SteamPath") as string;
        }

        /// <summary>
        /// SteamID64 of the account that is logged in to Steam now; empty when none is.
        /// </summary>
        public static string GetCurrentUserSID()
        {
            object activeUser = Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam\ActiveProcess")?.GetValue("ActiveUser");
            return activeUser is int accountId && accountId != 0 ? (SteamId64Base + (uint)accountId).ToString() : "";
        }

        /// <summary>
        /// The accounts that Steam's loginusers.vdf holds: SteamID64 and last login time.
        /// </summary>
        public static List<Account> GetSteamAccounts_ID()
        {
            string path = Path.Combine(GetSteamPath() ?? "", "config", "loginusers.vdf");
            return File.Exists(path) ? ParseLoginUsers(File.ReadAllText(path)) : new List<Account>();
        }

        private static List<Account> ParseLoginUsers(string vdf)
        {
            return Regex.Matches(vdf, "\"(\\d{17})\"\\s*\\{([^}]*)\\}")
                .Select(user => new Account
                {
                    steamid = user.Groups[1].Value,
                    timestamp = Regex.Match(user.Groups[2].Value, "\"Timestamp\"\\s*\"(\\d*)\"", RegexOptions.IgnoreCase).Groups[1].Value
                }).ToList();
        }

        /// <summary>
        /// Every account of loginusers.vdf with its profile and ban mark from the project's server;
        /// read once a run.
        /// </summary>
        public static List<SteamAccount> GetSteamAccounts()
        {
            return steamAccounts ??= GetSteamAccounts_ID().Select(ToSteamAccount).ToList();
        }

        private static SteamAccount ToSteamAccount(Account account)
        {
            SteamProfile_Json profile = Initializing.GetSteamProfile(account.steamid);
            return new SteamAccount
            {
                SteamID64 = account.steamid,
                LastActivity = account.timestamp,
                Nickname = profile?.personaname ?? account.steamid,
                Vac_Ban = profile?.vacBanned ?? false,
                VAC_SinceBan = profile?.daysSinceBan ?? 0,
                Avatar = profile?.avatar_string ?? BlankAvatar,
                RegistrationDate = profile == null || profile.timecreated == 0 ? "" : profile.timecreated.ToString(),
                ProfileType = profile == null ? "" : profile.communityvisibilitystate == 3 ? "Public" : "Private",
                RealName = profile?.realName,
                Lvl = profile?.level ?? 0,
                isBannedOnProject = Initializing.IsBannedOnProject(account.steamid)
            };
        }

        /// <summary>
        /// Unix time at which cs2's manifest was made on this PC, the earliest date Steam keeps
        /// of the game here; 0 when the game is not installed.
        /// </summary>
        public static long GetAppBuyDate()
        {
            string path = Path.Combine(GetSteamPath() ?? "", "steamapps", "appmanifest_730.acf");
            return File.Exists(path) ? new DateTimeOffset(File.GetCreationTimeUtc(path)).ToUnixTimeSeconds() : 0;
        }

        private static readonly (string Name, string Path)[] MouseSoftwares =
        {
            ("Logitech G HUB", @"C:\Program Files\LGHUB\lghub.exe"),
            ("Logitech Gaming Software", @"C:\Program Files\Logitech Gaming Software\LCore.exe"),
            ("Razer Synapse", @"C:\Program Files (x86)\Razer\Synapse3\WPFUI\Framework\Razer Synapse 3 Host\Razer Synapse 3.exe"),
            ("SteelSeries GG", @"C:\Program Files\SteelSeries\GG\SteelSeriesGG.exe"),
            ("Bloody", @"C:\Program Files (x86)\Bloody7\Bloody7\Bloody7.exe"),
            ("HyperX NGENUITY", @"C:\Program Files\WindowsApps\HyperX NGENUITY\NGenuity2.exe"),
            ("Corsair iCUE", @"C:\Program Files\Corsair\CORSAIR iCUE 5 Software\iCUE.exe")
        };

        /// <summary>
        /// The first installed mouse software found; Name "-" and an empty Path when none is.
        /// </summary>
        public static MouseSoftware GetMouseInfo()
        {
            var found = MouseSoftwares.FirstOrDefault(software => File.Exists(software.Path));
            return new MouseSoftware { Name = found.Name ?? "-", Path = found.Path ?? "" };
        }

        /// <summary>
        /// The NVIDIA Control Panel's path; empty when it is absent.
        /// </summary>
        public static string GetNvidiaPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "NVIDIA Corporation", "Control Panel Client", "nvcplui.exe");
            return File.Exists(path) ? path : "";
        }
    }
}
