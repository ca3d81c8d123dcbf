using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using CHEAT_CHECKER.Properties;
using Newtonsoft.Json.Linq;

namespace Core
{
    /// <summary>
    /// The program's dialogs. Type 1 asks a question, any other type informs.
    /// </summary>
    public static class DialogService
    {
        private const string Caption = "CHEAT CHECKER";

        /// <summary>
        /// Type 1 asks Yes/No and returns the button pressed; any other type shows the text with OK.
        /// </summary>
        public static MessageBoxResult ShowMessage(string text, int type)
        {
            return type == 1
                ? MessageBox.Show(text, Caption, MessageBoxButton.YesNo, MessageBoxImage.Question)
                : MessageBox.Show(text, Caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// A confirmation: OK or Cancel (type 1), or OK alone.
        /// </summary>
        public static MessageBoxResult ThreeButtons(string text, int type)
        {
            return MessageBox.Show(text, Caption, type == 1 ? MessageBoxButton.OKCancel : MessageBoxButton.OK, MessageBoxImage.Question);
        }

        /// <summary>
        /// The search options dialog; null when the operator cleared the choice.
        /// </summary>
        public static SearchOptionsWindow.SearchOptions GetCurrentScan()
        {
            using (var window = new SearchOptionsWindow())
            {
                window.ShowDialog();
                return window.Options?.SearchPaths == null ? null : window.Options;
            }
        }

        /// <summary>
        /// The ban check of this PC's Steam accounts in BlockDB.
        /// </summary>
        public static void ShowBanCheck()
        {
            using (var window = new BanCheckWindow())
            {
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Asks BlockDB's bans path for the IP address and shows the bans it holds.
        /// </summary>
        public static void ShowIpBans(string ip)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    JObject answer = JObject.Parse(client.GetStringAsync(Settings.Default.BlockDbUrl + "v1/bans/" + Uri.EscapeDataString(ip ?? "")).GetAwaiter().GetResult());
                    var bans = (answer["bans"] as JArray)?.Select(ban => $"BanID {ban["id"]} | {ban["project_name"]} | {Translations.GetTranslationString("BanInfo6")}: {ban["reason"]} | {Translations.GetTranslationString("BanInfo3")}: {Utilities.UnixTimeStampToDateTime((long)ban["created_at"]):dd.MM.yyyy HH:mm}").ToList();
                    ShowMessage("IP: " + ip + "\n\n" + (bans?.Count > 0 ? string.Join("\n", bans) : Translations.GetTranslationString("NothingFounded")), 2);
                }
            }
            catch (Exception ex)
            {
                Utilities.SaveLog(nameof(ShowIpBans), ex.ToString());
                ShowMessage("BlockDB: " + ex.Message, 2);
            }
        }
    }
}
