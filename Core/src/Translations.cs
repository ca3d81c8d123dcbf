using System.Reflection;

namespace Core
{
    /// <summary>
    /// Texts of the interface in the chosen language: 1 RU, 2 EN, 3 UA, 4 CN (the order of Phrases
    /// and of the language dialog); any other value gives RU.
    /// </summary>
    public static class Translations
    {
        public static int Language = 1;

        public static string GetTranslationString(string key)
        {
            System.Type phrases = Language switch
            {
                2 => typeof(Phrases.EN),
                3 => typeof(Phrases.UA),
                4 => typeof(Phrases.CN),
                _ => typeof(Phrases.RU)
            };
            // An unknown key gives the key itself, so a missing text is visible and never null.
            FieldInfo field = phrases.GetField(key, BindingFlags.Public | BindingFlags.Static);
            return field?.GetValue(null) as string ?? key;
        }
    }
}
