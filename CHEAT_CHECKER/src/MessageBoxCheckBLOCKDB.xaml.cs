/*
 * Checks each local Steam account against a ban database over HTTP, lists the accounts that have
 * bans, and shows one account's bans and one ban's details as the user clicks through.
 * MessageWindow_Loaded calls FetchBansAsync for every account in turn and caches each result by
 * SteamID64 in BlockDB_Account_Collection, which both click handlers later read. FetchBansAsync
 * sets anyBanFound and fetchError, and the loaded handler reads them only after the loop ends.
 * Clicking an account fills BansListView and sets listedSteamId. Clicking a ban row then uses
 * listedSteamId as its lookup key, so an account must be clicked first.
 */
using Core;
using Core.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

public partial class BanCheckWindow : Window, IDisposable
{
    /// <summary>
    /// Target for entries of the response's "bans" array; the attributes map its snake_case JSON
    /// names. AvatarBase64 and Nickname have no mapping and are filled by FetchBansAsync from the
    /// local account.
    /// </summary>
    public class BanInfo
    {
        [JsonProperty("id")]
        public int BanId { get; set; }

        [JsonProperty("discord_id")]
        public long DiscordId { get; set; }

        [JsonProperty("steamid64")]
        public long SteamId64 { get; set; }

        [JsonProperty("user_ip")]
        public string UserIp { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }

        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// Zero is shown as a permanent ban by SteamAccount_Click; any other value is shown as
        /// minutes.
        /// </summary>
        [JsonProperty("duration")]
        public int Duration { get; set; }

        /// <summary>
        /// Unix timestamp, turned into a DateTime through Utilities.UnixTimeStampToDateTime.
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; }

        public string AvatarBase64 { get; set; }

        public string Nickname { get; set; }
    }

    /// <summary>
    /// Set to true by FetchBansAsync whenever it adds a ban and never reset here;
    /// CheckElementVisible reads it to choose which elements to collapse.
    /// </summary>
    private bool anyBanFound;

    /// <summary>
    /// The last failure of a ban request; shown once every account has been checked.
    /// </summary>
    private Exception fetchError;

    /// <summary>
    /// Account whose bans are in BansListView; ban-row clicks use it as the cache key.
    /// </summary>
    private string listedSteamId = null;
    /// <summary>
    /// Ids given a row in AccountsListView; CheckListIsAdded scans the rows themselves, not this
    /// list.
    /// </summary>
    private List<string> addedSteamIds = new List<string>();

    /// <summary>
    /// Every checked account gets an entry, even an empty list; a repeated SteamID64 overwrites its
    /// earlier entry.
    /// </summary>
    private Dictionary<string, List<BanInfo>> BlockDB_Account_Collection = new Dictionary<string, List<BanInfo>>();
    public BanCheckWindow()
    {
        InitializeComponent();
    }
    public void Dispose()
    {
        this.Close();
    }
    private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        DragMove();
    }

    private void btn_close_Click(object sender, RoutedEventArgs e)
    {
        Utilities.Exit();
    }

    /// <summary>
    /// Awaits one request at a time, so the progress label advances as each request completes
    /// rather than all at once.
    /// </summary>
    private async void MessageWindow_Loaded(object sender, RoutedEventArgs e)
    {
        LoadingImage.Visibility = Visibility.Visible;
        LoadingLabel.Visibility = Visibility.Visible;
        LoadingGrid.Visibility = Visibility.Visible;
        SpinnerImage.Visibility = Visibility.Visible;
        BanIdLabel.Content = null;
        ActivityLabel.Content = null;
        SteamId64Label.Content = null;
        ReasonLabel.Content = null;
        SteamId64Label.Content = null;
        ProjectLabel.Content = null;
        IpLabel.Content = null;
        ActivityLabel.Content = null;
        DateLabel.Content = null;
        DiscordIdLabel.Content = null;
        NicknameLabel.Content = null;
        AvatarRectangle.Fill = null;
        var allBans = new List<BanInfo>();
        // Counted from GetSteamAccounts_ID while the loop walks GetSteamAccounts; with five
        // accounts the label reads 1/5 through 5/5.
        var accountCount = Core.AppForStrings.GetSteamAccounts_ID().Count;
        int checkedCount = 0;
        foreach (SteamAccount account in Core.AppForStrings.GetSteamAccounts())
        {
            ProgressLabel.Content = $"{++checkedCount}/{accountCount}";
            var result = await FetchBansAsync(account.SteamID64, account.Nickname, account.Avatar);
            allBans.AddRange(result);
            // A row is added only for an account with at least one ban that has no row yet. Each
            // row adds 70 to the height, so three rows add 210.
            if (!CheckListIsAdded(account.SteamID64))
            {
                if (result.Count > 0)
                {
                    SteamAccount_UIVIEW blockDBViewInfo = new SteamAccount_UIVIEW()
                    {
                        SteamID = account.SteamID64,
                        Nickname = account.Nickname,
                        Avatar = Utilities.ConvertBase64ToImageBrush(account.Avatar),
                        VisibilityShowBan = System.Windows.Visibility.Hidden
                    };
                    AccountsListView.Items.Add(blockDBViewInfo);
                    AccountsListView.Height += 70;
                    addedSteamIds.Add(account.SteamID64);
                }
            }
            // Stored even when empty, so later lookups by this id always find a key.
            BlockDB_Account_Collection[account.SteamID64] = result;
        }
        LoadingGrid.Visibility = Visibility.Collapsed;
        SpinnerImage.Visibility = Visibility.Collapsed;
        // Runs after the spinner is hidden, once every account has been checked and anyBanFound is
        // final.
        CheckElementVisible();
        // A failed check is not the same as no bans, so the operator is told of it.
        if (fetchError != null) DialogService.ShowMessage("BlockDB: " + fetchError.Message, 2);
    }

    /// <summary>
    /// This never returns null. A failed request, a non-success status, a status other than "OK", a
    /// missing "bans" field and any exception all give an empty list or the bans gathered so far.
    /// A failed request, a non-success status or an exception is also logged and kept in fetchError.
    /// </summary>
    public async Task<List<BanInfo>> FetchBansAsync(string steamId, string nickname, string avatar)
    {
        List<BanInfo> bansInfo = new List<BanInfo>();
        
        try
        {
            // A new client is created for each call and disposed when the using block ends.
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "YOUR_BLOCKDB_API_TOKEN");
                // The setting is joined to "v1/bans/" with no separator added, so its value must
                // supply any trailing slash itself.
                string requestUri = $"{CHEAT_CHECKER.Properties.Settings.Default.BlockDbUrl}v1/bans/{steamId}";
                // Serialized to the JSON body {"cvars":false}, which is attached to the GET
                // request below.
                object value = new
                {
                    cvars = false
                };
                string content = JsonConvert.SerializeObject(value);
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri)
                {
                    Content = new StringContent(content, Encoding.UTF8, "application/json")
                };
                HttpResponseMessage Response = await httpClient.SendAsync(request);
                if (Response.IsSuccessStatusCode)
                {
                    var ResponseContentString = await Response.Content.ReadAsStringAsync();
                    JObject parsedResponse = JObject.Parse(ResponseContentString);

                    // Only the exact string "OK" is accepted; any other status returns an empty
                    // list without setting fetchError.
                    if (parsedResponse["status"]?.ToString() == "OK")
                    {
                        var bans = parsedResponse["bans"]?.ToObject<List<BanInfo>>();
                        if (bans?.Count > 0)
                        {
                            foreach (var ban in bans)
                            {
                                // Each entry is copied with SteamId64 taken from the steamId
                                // argument. A non-numeric steamId makes long.Parse throw, and the
                                // catch then returns the bans added so far.
                                var banInfo = new BanInfo()
                                {
                                    BanId = ban.BanId,
                                    DiscordId = ban.DiscordId,
                                    SteamId64 = long.Parse(steamId),
                                    UserIp = ban.UserIp,
                                    Reason = ban.Reason,
                                    ProjectName = ban.ProjectName,
                                    Duration = ban.Duration,
                                    CreatedAt = ban.CreatedAt,
                                    AvatarBase64 = avatar,
                                    Nickname = nickname
                                };
                                anyBanFound = true;
                                bansInfo.Add(banInfo);
                            }
                        }
                    }
                }
                else Response.EnsureSuccessStatusCode();
            }
        }
        catch (Exception ex)
        {
            Utilities.SaveLog(nameof(FetchBansAsync), ex.ToString());
            // Overwritten on each failure, so only the last failure of the run is shown.
            fetchError = ex;
            return bansInfo;
        }
        return bansInfo;
    }
    /// <summary>
    /// Linear scan over the account rows comparing SteamID, so each account check costs one pass
    /// over the rows already added.
    /// </summary>
    private bool CheckListIsAdded(string SteamID)
    {
        foreach (var item in AccountsListView.Items)
        {
            if (item is SteamAccount_UIVIEW account && account.SteamID == SteamID)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// With any ban found, only the loading image and label are collapsed. Otherwise every list,
    /// label, icon and frame of the ban view is collapsed and the loading image and label stay
    /// visible.
    /// </summary>
    private void CheckElementVisible()
    {
        if (anyBanFound)
        {
            LoadingImage.Visibility = Visibility.Collapsed;
            LoadingLabel.Visibility = Visibility.Collapsed;
        }
        else
        {
            FirstCaptionLabel.Visibility = Visibility.Collapsed;
            SecondIconImage.Visibility = Visibility.Collapsed;
            FirstIconImage.Visibility = Visibility.Collapsed;
            DetailRectangleMiddle.Visibility = Visibility.Collapsed;
            DetailRectangleTop.Visibility = Visibility.Collapsed;
            DetailRectangleBottom.Visibility = Visibility.Collapsed;
            SeparatorRectangle.Visibility = Visibility.Collapsed;
            HeaderRectangle.Visibility = Visibility.Collapsed;
            SecondCaptionLabel.Visibility = Visibility.Collapsed;
            FourthIconImage.Visibility = Visibility.Collapsed;
            ThirdIconImage.Visibility = Visibility.Collapsed;
            FifthIconImage.Visibility = Visibility.Collapsed;
            SixthIconImage.Visibility = Visibility.Collapsed;
            BansScrollViewer.Visibility = Visibility.Collapsed;
            AccountsScrollViewer.Visibility = Visibility.Collapsed;
            BanIdLabel.Visibility = Visibility.Collapsed;
            ActivityLabel.Visibility = Visibility.Collapsed;
            SteamId64Label.Visibility = Visibility.Collapsed;
            ReasonLabel.Visibility = Visibility.Collapsed;
            SteamId64Label.Visibility = Visibility.Collapsed;
            ProjectLabel.Visibility = Visibility.Collapsed;
            IpLabel.Visibility = Visibility.Collapsed;
            ActivityLabel.Visibility = Visibility.Collapsed;
            DateLabel.Visibility = Visibility.Collapsed;
            DiscordIdLabel.Visibility = Visibility.Collapsed;
            NicknameLabel.Visibility = Visibility.Collapsed;
            AvatarRectangle.Visibility = Visibility.Collapsed;
            ThirdCaptionLabel.Visibility = Visibility.Collapsed;
        }
    }
    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
    /// <summary>
    /// Height is reset to 0 and then grows by 106 per ban row, so two bans give 212.
    /// </summary>
    private void SteamAccount_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        BansListView.Height = 0;
        SteamAccount_UIVIEW account = (SteamAccount_UIVIEW)((FrameworkElement)sender).DataContext;
        if (account != null)
        {
            BansListView.Items.Clear();
            if (BlockDB_Account_Collection.TryGetValue(account.SteamID, out var bans))
            {
                if (bans.Any())
                {
                    foreach (var item in bans)
                    {
                        // Ban rows reuse SteamAccount_UIVIEW fields: Nickname holds the reason,
                        // LastActivity the duration text and Vac_Ban the date. Duration 0 gives
                        // the permanent text, and 30 gives "Срок 30 мин.".
                        string durationText = item.Duration == 0 ? "Навсегда" : $"Срок {item.Duration} мин.";
                        DateTime dateTime = Utilities.UnixTimeStampToDateTime(item.CreatedAt);
                        // Formatted with the ru-RU culture and the same pattern that
                        // ListViewBans_MouseLeftButtonDown parses back, so the two must change
                        // together.
                        string dateText = dateTime.ToString("dd MMMM yyyy HH:mm:ss", new System.Globalization.CultureInfo("ru-RU"));
                        SteamAccount_UIVIEW blockDBViewInfo = new SteamAccount_UIVIEW()
                        {
                            Nickname = item.Reason,
                            LastActivity = durationText,
                            Vac_Ban = dateText,
                            VisibilityShowBan = System.Windows.Visibility.Visible
                        };
                        BansListView.Items.Add(blockDBViewInfo);
                        BansListView.Height += 106;
                        // Assigned inside the loop, so it changes only when at least one ban row
                        // is added.
                        listedSteamId = account.SteamID;
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("No bans found for SteamID: " + account.SteamID, "Bans Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
        }
    }
    /// <summary>
    /// A ban row carries no ban id. The handler rebuilds the date, duration and reason from the
    /// row's text and matches them against the cached bans of listedSteamId.
    /// </summary>
    private void ListViewBans_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        SteamAccount_UIVIEW selectedAccount = ((FrameworkElement)sender).DataContext as SteamAccount_UIVIEW;

        if (selectedAccount != null)
        {
            string steamIDKey = listedSteamId;
            string reason = selectedAccount.Nickname;
            string durationText = selectedAccount.LastActivity;
            string dateText = selectedAccount.Vac_Ban;
            // Parses the ru-RU text written by SteamAccount_Click. Seconds are the finest unit
            // kept, so the match on CreatedAt works at whole-second precision.
            DateTime createdAt = DateTime.ParseExact(dateText, "dd MMMM yyyy HH:mm:ss", new System.Globalization.CultureInfo("ru-RU"));
            // Reverses the duration text: "Срок 30 мин." loses its prefix and suffix and parses to
            // 30, while the permanent text gives 0.
            int duration = (durationText == "Навсегда") ? 0 : int.Parse(durationText.Replace("Срок ", "").Replace(" мин.", ""));
            if (BlockDB_Account_Collection.TryGetValue(steamIDKey, out var banInfos))
            {
                foreach (var banInfo in banInfos)
                {
                    // The first cached ban whose date, duration and reason all match is shown, so
                    // two bans equal in all three always show the first.
                    if (Utilities.UnixTimeStampToDateTime(banInfo.CreatedAt) == createdAt && banInfo.Duration == duration && banInfo.Reason == reason)
                    {
                        // Detail labels are filled from the cached ban, not from the row, so the
                        // id, IP, project and Discord id come from the cached entry.
                        BanIdLabel.Content = "BanID: " + banInfo.BanId.ToString();
                        ActivityLabel.Content = selectedAccount.Nickname;
                        SteamId64Label.Content = steamIDKey;
                        ReasonLabel.Content = Core.Translations.GetTranslationString("BanInfo6") + ": " + reason;
                        SteamId64Label.Content = "SteamID64: " + banInfo.SteamId64.ToString();
                        ProjectLabel.Content = "Project: " + banInfo.ProjectName;
                        IpLabel.Content = "IP: " + banInfo.UserIp;
                        ActivityLabel.Content = Core.Translations.GetTranslationString("BanInfo4") + ": " + selectedAccount.LastActivity;
                        DateLabel.Content = Core.Translations.GetTranslationString("BanInfo3") + ": " + dateText;
                        DiscordIdLabel.Content = "DiscordID: " + banInfo.DiscordId.ToString();
                        NicknameLabel.Content = banInfo.Nickname;
                        // The avatar comes from the local account's Base64 string that
                        // FetchBansAsync copied into the ban.
                        AvatarRectangle.Fill = new ImageBrush(Core.Utilities.ConvertBase64ToBitmapImage(banInfo.AvatarBase64.ToString()));
                        return; // Выходим после того, как нашли и обработали запись
                    }
                }
            }
            else
            {
                // Сообщение, если нет данных для указанного SteamID
                Console.WriteLine("No bans found for SteamID: " + steamIDKey);
            }
        }
    }
}
