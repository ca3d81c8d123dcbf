using System.Configuration;

namespace CHEAT_CHECKER.Properties
{
    /// <summary>
    /// The user's settings, kept between runs in the user's settings file.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        // 1 RU, 2 EN, 3 UA, 4 CN: the order of Core's Phrases and of the language dialog.
        [UserScopedSetting, DefaultSettingValue("1")]
        public int AppLanguage
        {
            get { return (int)this[nameof(AppLanguage)]; }
            set { this[nameof(AppLanguage)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool EnabledDiscordRTC
        {
            get { return (bool)this[nameof(EnabledDiscordRTC)]; }
            set { this[nameof(EnabledDiscordRTC)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool EnabledAvatarCache
        {
            get { return (bool)this[nameof(EnabledAvatarCache)]; }
            set { this[nameof(EnabledAvatarCache)] = value; }
        }

        // Base address of the project's server (the stand-in on this machine by default).
        [UserScopedSetting, DefaultSettingValue("http://127.0.0.1:5080/")]
        public string ServerUrl
        {
            get { return (string)this[nameof(ServerUrl)]; }
            set { this[nameof(ServerUrl)] = value; }
        }

        // Base address of BlockDB's API (the stand-in on this machine by default).
        [UserScopedSetting, DefaultSettingValue("http://127.0.0.1:5080/")]
        public string BlockDbUrl
        {
            get { return (string)this[nameof(BlockDbUrl)]; }
            set { this[nameof(BlockDbUrl)] = value; }
        }
    }
}
