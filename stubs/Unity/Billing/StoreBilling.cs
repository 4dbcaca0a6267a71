// Stand-in for the platform store's billing (buying gold and cash packs for real money): there is no store here,
// so every purchase is answered "not paid", a frame after it is asked, as a store answers asynchronously.
// Only a test may make it answer paid, by its own call to StoreBilling.AnswerPaidForTests(true); nothing in the
// game (src/) or the example may call AnswerPaidForTests. EngineLoop.Reset puts it back to unpaid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public static class StoreBilling
{
    static readonly List<string> asked = new List<string>();
    static readonly ReadOnlyCollection<string> askedView = asked.AsReadOnly();
    static bool answerPaid;

    /// <summary>The product ids asked for, in order, since the last EngineLoop.Reset.</summary>
    public static IList<string> requested
    {
        get { return askedView; }
    }

    /// <summary>Asks the store to buy the product; at the start of the next frame done(paid, error) is called:
    /// done(false, "not paid") always, or done(true, null) while a test has called AnswerPaidForTests(true).</summary>
    public static void Purchase(string productId, Action<bool, string> done)
    {
        asked.Add(productId);
        bool paid = answerPaid;
        EngineLoop.Later(delegate
        {
            if (done != null)
            {
                done(paid, paid ? null : "not paid");
            }
        });
    }

    /// <summary>For tests only: makes the purchases asked from now on answer paid (true) or unpaid (false).</summary>
    public static void AnswerPaidForTests(bool paid)
    {
        answerPaid = paid;
    }

    internal static void Reset()
    {
        asked.Clear();
        answerPaid = false;
    }
}
