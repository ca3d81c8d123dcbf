/*
 * Data shapes only, with no methods or logic. ProjectInfo holds process-wide settings and user and
 * ban details in static fields that any code can read or overwrite. The rest are instance models:
 * WPF row types carry Brush, Visibility and ImageSource values ready for binding, the lowercase
 * JSON types map name for name onto external keys, and the plain records carry hashes, names and
 * extensions. Text values such as dates and sizes arrive preformatted as strings.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Effects;

namespace Core
{
    namespace Classes
    {
        /// <summary>
        /// Every field is static, so there is one shared copy per process and instances carry
        /// nothing. No initializers exist, so strings start as null, ints as 0 and bools as false
        /// until some code assigns them.
        /// </summary>
        public class ProjectInfo
        {
            public static string Name;
            public static string CheckerName;
            public static string LastVersion;
            public static string LinkToWebsite;
            public static string LinkToDiscord;
            public static string LinkToVK;
            public static string DiscordRTC_ID;
            public static string main_logourl;
            public static string software_icon;
            public static string logoMargin;
            public static int logowidth;
            public static int logoheight;
            public static string white_logourl;
            public static string banner1_url;
            public static string banner2_url;
            /// <summary>
            /// These are ints with no range check, while WPF's UIElement.Opacity is a double from 0
            /// to 1, so a fractional opacity cannot be stored here directly.
            /// </summary>
            public static int banner1_opacity;
            public static int banner2_opacity;
            public static bool is_show_banner1;
            public static bool is_show_banner2;
            public static string banner1_texttop;
            public static string banner1_textlink;
            public static string banner2_texttop;
            public static string banner2_textdown;
            public static string banner2_textlink;

            //ссылки банеров
            public static string banner1_linkurl;
            public static string banner2_linkurl;

            //Данные самого пользователя
            public static string IP;
            public static string CountryCode;
            public static string FlagURL;
            public static bool isSoftware_Banned;
            public static string SoftwareBanReason;

            //Данные о HWID бане пользователя
            public static bool isUserHWID_Banned;
            /// <summary>
            /// The ban dates are strings, so comparing or ordering them needs parsing first; a
            /// plain string comparison orders by characters, not by time.
            /// </summary>
            public static string userBanDate;
            public static string userBanEndDate;
            public static string userBanReason;
            public static string userIssuedBy;

        }



        /// <summary>
        /// This is the display form of an account, with values already turned into text and WPF
        /// objects so bindings need no converters. Here Vac_Ban and Lvl are strings, unlike the
        /// bool and int of the same names on SteamAccount.
        /// </summary>
        public class SteamAccount_UIVIEW
        {
            public string Nickname { get; set; }
            public string SteamID { get; set; }
            public string Vac_Ban { get; set; }
            public string Project_Ban { get; set; }
            /// <summary>
            /// Visibility.Visible is the enum's zero value, so a row that never sets this shows the
            /// ban area. Collapsed removes it from layout, and Hidden keeps its space.
            /// </summary>
            public Visibility VisibilityShowBan { get; set; }
            public string LastActivity { get; set; }
            public Brush Avatar { get; set; }
            public Brush LvlColor { get; set; }
            /// <summary>
            /// Brush and DropShadowEffect are WPF Freezable objects bound to the thread that made
            /// them. Rows built off the UI thread need those objects frozen before they are bound.
            /// </summary>
            public DropShadowEffect LvlColorEffect { get; set; }

            public string Lvl { get; set; }



        }

        public class CheatInfo
        {
            public ImageSource Icon { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Times and Weight are text, so a grid sorting these columns sorts by characters. For
        /// example, "10" comes before "9".
        /// </summary>
        public class FoundedFile
        {
            public ImageSource FileIcon { get; set; }
            public ImageSource CheatIcon { get; set; }

            public string Name { get; set; }
            public string Type { get; set; }
            public string Path { get; set; }
            public string LastChange { get; set; }
            public string LastAccess { get; set; }
            public string Weight { get; set; }
            public string CheatName { get; set; }


        }

        public class AutoDetectCheat 
        {
            public ImageSource Icon { get; set; }
            public Brush StatusColor { get; set; }
            /// <summary>
            /// The property is spelled Tittle, and bindings must use this exact name or they
            /// resolve to nothing.
            /// </summary>
            public string Tittle { get; set; }
            public string Text { get; set; }
            public string Date { get; set; }
            public string ButtonText { get; set; }
            /// <summary>
            /// This is the only numeric identifier on the row; nothing here enforces that it is
            /// unique.
            /// </summary>
            public int AutoDetectID { get; set; }
            public Visibility ButtonVisibility { get; set; }


        }

        public class FoundedFile_LastActivity
        {
            public ImageSource FileIcon { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// IsDeletedFile and IsExistFile both describe whether the file is present, but nothing
            /// links them. Code that sets one must set the other to match.
            /// </summary>
            public bool IsDeletedFile { get; set; }
            public string Event { get; set; }
            public string Path { get; set; }
            public string Time { get; set; }
            public Brush BackColorCell { get; set; }
            public Visibility IsExistFile { get; set; }

        }


        public class FoundedUSB
        {
            public ImageSource Icon { get; set; }
            public string Device_name { get; set; }
            public string Description { get; set; }
            public string Created_date { get; set; }
            public string DriverLetter { get; set; }
            public string Last_plug_unplug_date { get; set; }
            /// <summary>
            /// Vendor and product ids are kept as strings, so leading zeros and letter case stay
            /// exactly as given.
            /// </summary>
            public string Vendorid { get; set; }
            public string Productid { get; set; }


        }


        public class DevicesLogical
        {
            public ImageSource Icon { get; set; }
            public string VolumeName { get; set; }
            public string VolumeLink { get; set; }
            /// <summary>
            /// Choose is an image, not a flag, so the selection state is shown only through
            /// whatever picture is assigned.
            /// </summary>
            public ImageSource Choose { get; set; }
            public string Description { get; set; }
            public string Created_date { get; set; }
            public string Last_plug_unplug_date { get; set; }


        }


        /// <summary>
        /// The lowercase property names stand for data keys. Renaming one changes which key it maps
        /// to under name-based serialization.
        /// </summary>
        public class SteamProfile_Json
        {

            //JSON ID
            public string steamid { get; set; }
            public int communityvisibilitystate { get; set; }
            public int profilestate { get; set; }
            public string personaname { get; set; }
            public int commentpermission { get; set; }

            //ссылка на аккаунт (может быть кастомный ник или цифровой)
            public string profileurl { get; set; }


            //аватарка
            public string avatar { get; set; }
            public string avatar_string { get; set; }
            public string avatarmedium { get; set; }
            public string avatarfull { get; set; }
            public string avatarhash { get; set; }

            public int personastate { get; set; }

            //группы и страны
            public string primaryclanid { get; set; }
            public long timecreated { get; set; }
            public int personastateflags { get; set; }
            public string loccountrycode { get; set; }
            public string locstatecode { get; set; }
            public int loccityid { get; set; }
            /// <summary>
            /// Because level is nullable, a missing level stays null and is distinguishable from
            /// level 0.
            /// </summary>
            public int? level { get; set; }

            //дата вак бана, если аккаунт в вак бане
            public int? daysSinceBan { get; set; }
            public bool vacBanned { get; set; }
            public string realName { get; set; }
        }


        /// <summary>
        /// This has the same members as SteamProfile_Json except that level is a plain int, so an
        /// unset level reads as 0. The two classes share no base type, so a change to one field
        /// list must be repeated in the other.
        /// </summary>
        public class SteamProfileNoProjectBan_Json
        {

            //JSON ID
            public string steamid { get; set; }
            public int communityvisibilitystate { get; set; }
            public int profilestate { get; set; }
            public string personaname { get; set; }
            public int commentpermission { get; set; }

            //ссылка на аккаунт (может быть кастомный ник или цифровой)
            public string profileurl { get; set; }


            //аватарка
            public string avatar { get; set; }
            public string avatar_string { get; set; }
            public string avatarmedium { get; set; }
            public string avatarfull { get; set; }
            public string avatarhash { get; set; }

            public int personastate { get; set; }

            //группы и страны
            public string primaryclanid { get; set; }
            public long timecreated { get; set; }
            public int personastateflags { get; set; }
            public string loccountrycode { get; set; }
            public string locstatecode { get; set; }
            public int loccityid { get; set; }
            public int level { get; set; }

            //дата вак бана, если аккаунт в вак бане
            public int? daysSinceBan { get; set; }
            public bool vacBanned { get; set; }
            public string realName { get; set; }


        }

        public class BlockDB_Json
        {
            public string id { get; set; }
            public string discord_id { get; set; }
            public string user_ip { get; set; }
            public string reason { get; set; }
            public string project_name { get; set; }
            public int duration { get; set; }
            public int created_at { get; set; }
            /// <summary>
            /// CreatedAtFormatted and DuartionFormatted are independent settable strings, and
            /// nothing keeps them in step with created_at and duration. The misspelled name must be
            /// used as it stands.
            /// </summary>
            public string CreatedAtFormatted { get; set; }
            public string DuartionFormatted { get; set; }
        }

        /// <summary>
        /// This is the typed account record that SteamAccount_UIVIEW presents as text.
        /// </summary>
        public class SteamAccount
        {
            public string Nickname { get; set; }

            public string SteamID64 { get; set; }

            public bool Vac_Ban { get; set; }
            public string Avatar { get; set; }

            public string RegistrationDate { get; set; }

            public string ProfileType { get; set; }
            public string RealName { get; set; }
            public string LastActivity { get; set; }
            public int Lvl { get; set; }
            /// <summary>
            /// VAC_SinceBan is a plain int, so unlike daysSinceBan it cannot be null. Vac_Ban, not
            /// a 0 here, says whether a ban exists.
            /// </summary>
            public int VAC_SinceBan { get; set; }
            public bool isBannedOnProject { get; set; }
        }

        /// <summary>
        /// Cheat and FileHash have identical members but are unrelated types, so one cannot be
        /// assigned to the other without copying each property.
        /// </summary>
        public class Cheat
        {

            public string File_Sha256 { get; set; }
            public string File_SignatureName { get; set; }
            public string CheatName { get; set; }

        }


        public class FileExtension
        {
            public string Extension { get; set; }
        }

        public class FileHash
        {

            public string File_Sha256 { get; set; }
            public string File_SignatureName { get; set; }
            public string CheatName { get; set; }

        }

        public class FileIcon
        {
            public string Icon { get; set; }
        }


        public class FileName
        {
            public string Name { get; set; }
        }


        /// <summary>
        /// No list is initialized, so each starts as null until assigned and must be checked before
        /// it is iterated. Each element wraps a single value.
        /// </summary>
        public class DatabaseData
        {
            public List<FileExtension> FilesExtensions { get; set; }
            public List<FileHash> FilesHashes { get; set; }
            public List<FileIcon> FilesIcons { get; set; }
            public List<FileName> FilesNames { get; set; }
        }



        public class ReestrKey
        {
            public ImageSource Icon { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
            public string Date { get; set; }

        }


        public class MouseSoftware
        {
            public string Name { get; set; }
            public string Path { get; set; }
        }

        public class Account
        {
            public string steamid { get; set; }
            /// <summary>
            /// The timestamp is text, so any ordering or arithmetic on it needs parsing first.
            /// </summary>
            public string timestamp { get; set; }
        }

        public class WindowsInfoForUI
        {
            public int ScreensCount { get; set; }
            public string WindowsStartupTime { get; set; }
            public string WindowsVersion { get; set; }
            public string WindowsInstallDate { get; set; }
            public string PcRAM { get; set; }
            public string Processor { get; set; }
            public string GPU { get; set; }
            public string Motherboard { get; set; }
            /// <summary>
            /// DetectVM and VMName are set independently, and nothing here ensures VMName is filled
            /// only when DetectVM is true.
            /// </summary>
            public bool DetectVM { get; set; }
            public string VMName { get; set; }
        }

    }
}
