// Stand-in for the app store's billing service (Google Play Billing / App Store in-app purchases) that the game's InappHelper asks. Only what the game calls.
using System;
using System.Collections.Generic;

namespace Services
{
    /// <summary>
    /// There is no store here: every purchase comes back unpaid (the player cancelled), a restore
    /// finds nothing owned, and no localized prices are offered. Answers come at once, before the
    /// call returns.
    /// </summary>
    public static class Store
    {
        /// <summary>
        /// Tests only: while true, every purchase comes back paid. The program never sets it;
        /// Reset clears it.
        /// </summary>
        public static bool AnswerPaid;

        /// <summary>
        /// The SKUs asked for, in order, so tests can see that the store was asked.
        /// </summary>
        public static readonly List<string> Requests = new List<string>();

        public static void Purchase(string sku, Action<bool> done)
        {
            Requests.Add(sku);
            bool paid = AnswerPaid;
            UnityEngine.Debug.Log("store: purchase " + sku + (paid ? " paid" : " cancelled"));
            if (done != null)
            {
                done(paid);
            }
        }

        /// <summary>
        /// Answers with the SKUs the account owns: none.
        /// </summary>
        public static void Restore(Action<string[]> done)
        {
            UnityEngine.Debug.Log("store: restore found nothing");
            if (done != null)
            {
                done(new string[0]);
            }
        }

        /// <summary>
        /// Back to answering unpaid, with no requests recorded.
        /// </summary>
        public static void Reset()
        {
            AnswerPaid = false;
            Requests.Clear();
        }
    }
}
