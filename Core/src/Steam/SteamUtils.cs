using System.Windows.Media;

namespace Core.Steam
{
    public static class SteamUtils
    {
        // One colour a tier of ten levels, as Steam paints the level badge: 0-9, 10-19, ... 90-99;
        // from 100 on the tiers repeat.
        private static readonly Color[] TierColors =
        {
            Color.FromRgb(0x9B, 0x9B, 0x9B), Color.FromRgb(0xC0, 0x2A, 0x42), Color.FromRgb(0xD4, 0x5E, 0x1E),
            Color.FromRgb(0xE8, 0xC2, 0x1C), Color.FromRgb(0x46, 0x7A, 0x3C), Color.FromRgb(0x4E, 0x8D, 0xDA),
            Color.FromRgb(0x8B, 0x52, 0xC4), Color.FromRgb(0xC9, 0x3E, 0x9B), Color.FromRgb(0x95, 0x4A, 0x31),
            Color.FromRgb(0xB5, 0x9F, 0x7E)
        };

        public static Color GetColorByLvl(int lvl)
        {
            return TierColors[lvl < 0 ? 0 : lvl % 100 / 10];
        }

        public static SolidColorBrush GetMediaBrushByLvl(int lvl)
        {
            return new SolidColorBrush(GetColorByLvl(lvl));
        }
    }
}
