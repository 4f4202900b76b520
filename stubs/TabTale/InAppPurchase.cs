// Stand-in for the publisher framework's in-app purchases: the service the store asks to buy a
// product, the signal that tells its answer, and the answer. A purchase answers unpaid: the signal
// carries a failed result and nothing is bought. Only a test's own call (AnswerNextPaid) may make
// the next answer paid.
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum IAPPurchaseResult
    {
        IAPPurchaseResultSuccess,
        IAPPurchaseResultFailed,
        IAPPurchaseResultCancelled
    }

    /// <summary>The purchase command's names for the same results.</summary>
    public static class IAPCommandResult
    {
        public const IAPPurchaseResult IAP_EXECUTER_RESULT_SUCCESS = IAPPurchaseResult.IAPPurchaseResultSuccess;
    }

    public class PurchaseIAPResult
    {
        /// <summary>The product key that was asked for.</summary>
        public string iapId;
        public IAPPurchaseResult result;
    }

    public class IAPPurchaseDoneSignal : Signal<PurchaseIAPResult>
    {
    }

    public interface IInAppPurchaseService
    {
        void PurchaseItem(string iapId);
    }

    public class InAppPurchaseService : IInAppPurchaseService
    {
        [Inject]
        public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }

        bool payNext;

        /// <summary>A test's own call: the next purchase answers paid.</summary>
        public void AnswerNextPaid() { payNext = true; }

        public void PurchaseItem(string iapId)
        {
            var answer = new PurchaseIAPResult
            {
                iapId = iapId,
                result = payNext ? IAPPurchaseResult.IAPPurchaseResultSuccess : IAPPurchaseResult.IAPPurchaseResultFailed,
            };
            payNext = false;
            Debug.Log("in-app purchase: " + iapId + " " + answer.result);
            purchaseDoneSignal.Dispatch(answer);
        }
    }
}
