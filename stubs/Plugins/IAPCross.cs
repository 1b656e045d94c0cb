// Stand-in for the in-app billing plug-in "IAPCross" (namespaces IAPC.Android.Core and
// IAPC.Android.Util), written from its only caller, CrystalStoreObject.cs. There is no store on
// this machine, so the stand-in ANSWERS UNPAID: every purchase completes as not successful, in the
// CANCELLED state, whatever FakeResultInEditor says. Connecting and loading the (empty) inventory
// succeed. Completion events are raised from within the call that starts the operation.
// Only a test may make it answer paid, through IAPCross.AnswerPaidForTests (see there).
using System;
using System.Collections.Generic;
using IAPC.Android.Util;

namespace IAPC.Android.Util
{
    /// <summary>Outcome of a billing operation.</summary>
    public class IAPCrossResult
    {
        public bool IsSuccess { get; private set; }
        public string Message { get; private set; }

        public IAPCrossResult(bool is_success, string message)
        {
            IsSuccess = is_success;
            Message = message;
        }
    }

    /// <summary>A purchase of one product (sku).</summary>
    public class Purchase
    {
        public enum PurchaseStates { PURCHASED, CANCELLED, REFUNDED }

        public string ProductId { get; private set; }
        public PurchaseStates PurchaseState { get; private set; }

        public Purchase(string product_id, PurchaseStates state)
        {
            ProductId = product_id;
            PurchaseState = state;
        }
    }

    /// <summary>Store details of a product. The store here lists none.</summary>
    public class SkuDetail
    {
    }
}

namespace IAPC.Android.Core
{
    public class IAPCross
    {
        public enum FakeResults { SUCCESS }

        public static IAPCross Instance { get; } = new IAPCross();

        /// <summary>
        /// FOR TESTS ONLY: when true, a purchase answers paid (PURCHASED, successful). Nothing in
        /// src/ or host/ sets it; only a test's own code may, and it should set it back to false.
        /// FakeResultInEditor does not affect the answer.
        /// </summary>
        public static bool AnswerPaidForTests = false;

        public bool IsDebugEnable { get; set; }
        public FakeResults FakeResultInEditor { get; set; }

        public event Action<IAPCrossResult> OnConnectCompleteEvent;
        public event Action<IAPCrossResult, List<IAPC.Android.Util.Purchase>, List<SkuDetail>> OnInventoryLoadCompleteEvent;
        public event Action<IAPCrossResult, IAPC.Android.Util.Purchase> OnPurchaseCompleteEvent;
        public event Action<IAPCrossResult, IAPC.Android.Util.Purchase> OnConsumeCompleteEvent;

        public bool IsConnected { get; private set; }
        public bool IsConnectInProgress { get; private set; }
        public bool IsPuchaseInProgress { get; private set; }
        public bool IsConsumeInProgress { get; private set; }

        public void Connect(string[] skus, string key)
        {
            IsConnectInProgress = true;
            IsConnected = true;
            IsConnectInProgress = false;
            OnConnectCompleteEvent?.Invoke(new IAPCrossResult(true, "Connected"));
        }

        /// <summary>The inventory is empty: nothing was ever bought here.</summary>
        public void LoadInventory()
        {
            OnInventoryLoadCompleteEvent?.Invoke(new IAPCrossResult(true, "Inventory loaded"),
                new List<IAPC.Android.Util.Purchase>(), new List<SkuDetail>());
        }

        public void Purchase(string sku, string payload)
        {
            IsPuchaseInProgress = true;
            bool paid = AnswerPaidForTests;
            IAPC.Android.Util.Purchase purchase = new IAPC.Android.Util.Purchase(sku,
                paid ? IAPC.Android.Util.Purchase.PurchaseStates.PURCHASED : IAPC.Android.Util.Purchase.PurchaseStates.CANCELLED);
            IsPuchaseInProgress = false;
            OnPurchaseCompleteEvent?.Invoke(new IAPCrossResult(paid, paid ? "Purchased" : "Purchase cancelled: no store on this machine"), purchase);
        }

        public void Consume(string sku)
        {
            IsConsumeInProgress = true;
            IAPC.Android.Util.Purchase purchase = new IAPC.Android.Util.Purchase(sku, IAPC.Android.Util.Purchase.PurchaseStates.PURCHASED);
            IsConsumeInProgress = false;
            OnConsumeCompleteEvent?.Invoke(new IAPCrossResult(true, "Consumed"), purchase);
        }

        public void Dispose()
        {
            IsConnected = false;
        }
    }
}
