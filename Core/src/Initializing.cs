using System;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Core.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core
{
    /// <summary>
    /// Reads the cheat database, the project's information and the Steam profiles from the
    /// project's server. ServerUrl is its base address; the program sets it from its settings.
    /// </summary>
    public static class Initializing
    {
        public static string ServerUrl = "http://127.0.0.1:5080/";

        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private static async Task<string> GetAsync(string path)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(new Uri(new Uri(ServerUrl), path)).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : null;
                }
            }
            catch (Exception ex)
            {
                Utilities.SaveLog(nameof(Initializing), path + " : " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Null when the server can't be reached or answers with an error.
        /// </summary>
        public static async Task<DatabaseData> GetDatabaseData()
        {
            string json = await GetAsync("v1/database").ConfigureAwait(false);
            return json == null ? null : JsonConvert.DeserializeObject<DatabaseData>(json);
        }

        /// <summary>
        /// Fills ProjectInfo's fields from the server's answer, by name; fields it does not name
        /// keep their values. False when there is no answer.
        /// </summary>
        public static async Task<bool> LoadProjectInfo()
        {
            string json = await GetAsync("v1/project").ConfigureAwait(false);
            if (json == null)
                return false;
            JObject info = JObject.Parse(json);
            foreach (FieldInfo field in typeof(ProjectInfo).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (info.TryGetValue(field.Name, out JToken value))
                    field.SetValue(null, value.ToObject(field.FieldType));
            }
            return true;
        }

        /// <summary>
        /// The profile of one Steam account; null when the server has none.
        /// </summary>
        public static SteamProfile_Json GetSteamProfile(string steamId64)
        {
            string json = GetAsync("v1/steam/" + Uri.EscapeDataString(steamId64)).GetAwaiter().GetResult();
            return json == null ? null : JsonConvert.DeserializeObject<SteamProfile_Json>(json);
        }

        /// <summary>
        /// True when the project's bans path holds a ban for the account; false also without an
        /// answer.
        /// </summary>
        public static bool IsBannedOnProject(string steamId64)
        {
            string json = GetAsync("v1/bans/" + Uri.EscapeDataString(steamId64)).GetAwaiter().GetResult();
            return json != null && JObject.Parse(json)["bans"] is JArray bans && bans.Count > 0;
        }
    }
}
