// Stand-in for the app store's billing service: every payment request is kept in Requests and
// logged, and answered unpaid unless a test has set PayRequests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class BillingStore
    {
        /// <summary>Test switch: while false (the default), no request is paid.</summary>
        public static bool PayRequests;
        public static readonly List<string> Requests = new List<string>();

        public static void RequestPayment(string productId, Action<bool> onResult)
        {
            Requests.Add(productId);
            bool paid = PayRequests;
            Debug.Log("BillingStore: payment for " + productId + (paid ? " paid" : " not paid"));
            onResult(paid);
        }
    }
}
