using System;
using System.Globalization;

namespace LanvoRix
{
    /// <summary>
    /// Numbers as the game shows them, in the player's culture.
    /// </summary>
    public class Formatter : Singleton<Formatter>
    {
        public string GameCurrency(decimal value)
        {
            return GameCurrency(value, 0);
        }

        public string GameCurrency(decimal value, int decimals)
        {
            return value.ToString("N" + decimals, CultureInfo.CurrentCulture);
        }

        public string Percentage(float value)
        {
            return Math.Round(value * 100f).ToString(CultureInfo.CurrentCulture) + "%";
        }
    }
}
