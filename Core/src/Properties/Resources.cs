using System.IO;

namespace Core.Properties
{
    /// <summary>
    /// The click sounds, embedded in Core as WAV resources (silent placeholders).
    /// </summary>
    public static class Resources
    {
        public static Stream Click1 => typeof(Resources).Assembly.GetManifestResourceStream("Core.Resources.Click1.wav");

        public static Stream Click2 => typeof(Resources).Assembly.GetManifestResourceStream("Core.Resources.Click2.wav");
    }
}
