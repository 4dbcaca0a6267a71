using System;
using System.Collections.Generic;

namespace LanvoRix
{
    /// <summary>
    /// Amounts of the game's currencies by key ("Cash", "Gold", "XP"). A key that is not there counts as 0.
    /// </summary>
    public class Currencies
    {
        private readonly Dictionary<string, decimal> _values = new Dictionary<string, decimal>();

        public Currencies()
        {
        }

        public Currencies(string key, decimal value)
        {
            _values[key] = value;
        }

        public Currencies(Currencies other)
        {
            foreach (KeyValuePair<string, decimal> pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        public IEnumerable<string> Keys
        {
            get { return _values.Keys; }
        }

        public decimal GetValue(string key)
        {
            decimal value;
            return _values.TryGetValue(key, out value) ? value : 0m;
        }

        /// <summary>
        /// Whether the amount of the key is not zero once rounded.
        /// </summary>
        public bool ContainsApproximate(string key)
        {
            return Math.Round(GetValue(key), MidpointRounding.AwayFromZero) != 0m;
        }

        public Currencies Round()
        {
            Currencies rounded = new Currencies();
            foreach (KeyValuePair<string, decimal> pair in _values)
            {
                rounded._values[pair.Key] = Math.Round(pair.Value, MidpointRounding.AwayFromZero);
            }
            return rounded;
        }

        public static Currencies operator +(Currencies a, Currencies b)
        {
            Currencies sum = new Currencies(a);
            foreach (string key in b.Keys)
            {
                sum._values[key] = a.GetValue(key) + b.GetValue(key);
            }
            return sum;
        }

        public static Currencies operator -(Currencies a, Currencies b)
        {
            Currencies difference = new Currencies(a);
            foreach (string key in b.Keys)
            {
                difference._values[key] = a.GetValue(key) - b.GetValue(key);
            }
            return difference;
        }
    }
}
