using UnityEngine;

namespace IXBERO.Scheduling
{
    /// <summary>
    /// Yield statements for routines run by a scheduler.
    /// </summary>
    public static class CoYield
    {
        private class Statement : IYieldStatement
        {
            private readonly object _yieldable;

            public Statement(object yieldable)
            {
                _yieldable = yieldable;
            }

            public object UnityYieldable()
            {
                return _yieldable;
            }

            public object UnityYieldable(MonoBehaviour runner)
            {
                return _yieldable;
            }

            public object IXBEROYieldable()
            {
                return _yieldable;
            }
        }

        public static IYieldStatement NextFrame()
        {
            return new Statement(null);
        }

        public static IYieldStatement On(WWW www)
        {
            return new Statement(www);
        }
    }
}
