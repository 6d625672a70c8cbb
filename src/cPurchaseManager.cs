/*
 * Routes in-app purchase requests from game objects to Google Play billing through the Prime31
 * GoogleIAB plugin, and sends the results back as observer messages. The singleton manager lazily
 * creates a child object holding the Android purchase component. It forwards each request to that
 * component with itself as observer. In Notify it re-sends every message the component raises to
 * the caller of the latest request. The component hooks the plugin events, tracks an in-progress
 * flag, and turns each plugin callback into an eSendType message. The manager's Unity lifecycle
 * calls are passed down so the plugin is initialised, unhooked and unbound in step.
 */
using Library.Common;
using static Library.Common.cnxDefine;
using Library.DesignPattern;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 課金管理
/// </summary>
[AddComponentMenu("Scripts/Manager/PurchaseManager")]
public sealed class cPurchaseManager : cSingleton<cPurchaseManager>
{

    /// <summary>
    /// Backing field for Data; it stays null until the getter first runs, on the first request or
    /// lifecycle call.
    /// </summary>
    private cPurchaseItem m_Data = null;
    private cPurchaseItem Data
    {
        get
        {
            if (m_Data != null) { return m_Data; }

            // Created once and cached in m_Data, so every later access returns the same component;
            // only the Android implementation is created here.
            GameObject obj = new GameObject("PurchaseItem");
            obj.SafeSetParent(this.transform);

            m_Data = obj.AddComponent<cPurchase_Android>();

            return m_Data;
        }
    }

    /// <summary>
    /// 現在購入処理中かを返します
    /// </summary>
    public bool IsPurchase
    {
        get
        {
            // True makes Purchase and Restore refuse new requests. The component raises the flag
            // in its Purchase and Restore. Only the billing-not-supported, failure and consume
            // callbacks lower it.
            if (Data == null || Data.IsPurchasing)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 課金アイテムの情報を取得する
    /// </summary>
    /// <param name="obs">監視オブジェクト</param>
    /// <param name="id">課金アイテムIDリスト</param>
    public void RequestProductData(cMonoBehaviourEx obs, string[] id)
    {
        // A null observer is ignored without any message.
        if (obs == null) { return; }

        // Observers are reset to obs before forwarding, so what Notify relays goes to the caller
        // of the most recent request.
        ClearObserver();
        AttachObserver(obs);

        // Passing this makes the component report to this manager's Notify rather than to obs; on
        // Android the reply is an immediate ProductListRequestFailed.
        Data.RequestProductData(this, id);
    }


    /// <summary>
    /// 課金アイテムの購入処理
    /// </summary>
    /// <param name="obs">監視オブジェクト</param>
    /// <param name="id">課金アイテムID(Dictionaryのキー)</param>
    /// <param name="developerPayload">購入時に渡すオプションの文字列　不要な場合は空文字で</param>
    public void Purchase(cMonoBehaviourEx obs, string id, string developerPayload)
    {
        if (obs == null) { return; }

        // While busy, the request is refused without replacing the current observer. obs is
        // notified directly with PurchaseFailed, and -1 fills the response slot to match the
        // plugin's (message, response) argument shape.
        if (Data == null || Data.IsPurchasing)
        {
            m_pSubjectData.Clear();
            m_pSubjectData.Add(eSendType.PurchaseFailed, new object[] { "現在購入処理中です", -1 });
            obs.Notify(this);
            return;
        }

        ClearObserver();
        AttachObserver(obs);

        // The component records id and payload and marks itself busy before starting the plugin
        // purchase.
        Data.Purchase(this, id, developerPayload);
    }


    /// <summary>
    /// 消費型の課金アイテムの購入処理
    /// </summary>
    /// <param name="obs">監視オブジェクト</param>
    /// <param name="product_id">課金アイテムID</param>
    public void ConsumePurchase(cMonoBehaviourEx obs, string product_id)
    {
        // Unlike Purchase and Restore there is no busy check. After a successful purchase
        // IsPurchasing is still true, and only the consume callbacks lower it.
        if (obs == null) { return; }

        ClearObserver();
        AttachObserver(obs);

        Data.ConsumePurchase(this, product_id);
    }


    /// <summary>
    /// 課金アイテムの復元処理
    /// </summary>
    /// <param name="obs">監視オブジェクト</param>
    public void Restore(cMonoBehaviourEx obs, params string[] id)
    {
        if (obs == null) { return; }

        // Same busy guard as Purchase, but RestoreFailed carries only the message argument.
        if (Data == null || Data.IsPurchasing)
        {
            m_pSubjectData.Clear();
            m_pSubjectData.Add(eSendType.RestoreFailed, new object[] { "現在購入処理中です" });
            obs.Notify(this);
            return;
        }

        ClearObserver();
        AttachObserver(obs);

        // The base Restore stores the ids in ProductID and raises IsPurchasing; cPurchase_Android
        // does not override it.
        Data.Restore(this, id);

    }

    /// <summary>
    /// 有効化されたときに呼ばれます
    /// </summary>
    private void OnEnable()
    {
        // Reading Data here creates the component on first enable, then forwards the call so
        // handlers are hooked and the plugin is initialised.
        if (Data != null)
        {
            Data.OnEnable();
        }
    }

    /// <summary>
    /// 無効化されたときに呼ばれます
    /// </summary>
    private void OnDisable()
    {
        if (Data != null)
        {
            Data.OnDisable();
        }
    }

    /// <summary>
    /// アプリケーションを終了したときに呼ばれます
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Data != null)
        {
            Data.OnApplicationQuit();
        }
    }

    /// <summary>
    /// Only messages from a cPurchaseItem are relayed. Each queued entry is re-sent on its own by
    /// clearing m_pSubjectData, adding that single command and argument, and calling SendSubject.
    /// Two queued entries therefore produce two sends, and base.Notify runs afterwards for any
    /// subject.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {

        if (subject != null && subject.SubjectData != null && subject is cPurchaseItem)
        {

            for (int i = 0; i < subject.SubjectData.Count(); i++)
            {
                m_pSubjectData.Clear();
                m_pSubjectData.Add(subject.SubjectData[i].Command, subject.SubjectData[i].Argument);
                SendSubject();
            }

        }

        return base.Notify(subject);
    }


    /// <summary>
    /// 課金アイテムクラス
    /// </summary>
    private abstract class cPurchaseItem : cMonoBehaviourEx
    {
        /// <summary>
        /// Shared base for platform components. Its request methods attach the manager as observer
        /// and record request state, and the Android override calls base before calling the plugin.
        /// </summary>
        protected cPurchaseItem() : base() { }

        /// <summary>
        /// プラットフォームが初期化されたか
        /// </summary>
        protected bool IsInit { get; private set; }

        /// <summary>
        /// Callはセットされたか
        /// </summary>
        protected bool IsCallbackInit { get; set; }

        /// <summary>
        /// 課金アイテムID
        /// </summary>
        protected string[] ProductID { get; private set; }

        /// <summary>
        /// 開発者Payload 
        /// </summary>
        protected string DeveloperPayload { get; private set; }


        /// <summary>
        /// 現在購入処理中かを返します
        /// </summary>
        public bool IsPurchasing { get; protected set; }

        /// <summary>
        /// 課金アイテムの情報を取得する
        /// </summary>
        /// <param name="obs">監視オブジェクト</param>
        /// <param name="id">課金アイテムIDリクエスト</param>
        public virtual void RequestProductData(cMonoBehaviourEx obs, string[] id)
        {
            // Only the observer is reset here; unlike Purchase and Restore, the ids are not
            // stored.
            ClearObserver();
            AttachObserver(obs);
        }


        /// <summary>
        /// 課金アイテムの購入処理
        /// </summary>
        /// <param name="obs">監視オブジェクト</param>
        /// <param name="id">課金アイテムID</param>
        /// <param name="developerPayload">購入時に渡すオプションの文字列</param>
        public virtual void Purchase(cMonoBehaviourEx obs, string id, string developerPayload)
        {
            ClearObserver();
            AttachObserver(obs);

            // Because overrides call base first, this state is recorded before the plugin call.
            // ProductID becomes a one-element array, so OnBillingSupported can pass it to
            // queryInventory like a restore list.
            IsPurchasing = true;
            ProductID = new string[] { id };
            DeveloperPayload = developerPayload;
        }


        /// <summary>
        /// 消費型の課金アイテムの購入処理
        /// </summary>
        /// <param name="obs">監視オブジェクト</param>
        /// <param name="product_id">課金アイテムID</param>
        public virtual void ConsumePurchase(cMonoBehaviourEx obs, string product_id)
        {
            ClearObserver();
            AttachObserver(obs);
        }


        /// <summary>
        /// 課金アイテムの復元処理
        /// </summary>
        /// <param name="obs">監視オブジェクト</param>
        public virtual void Restore(cMonoBehaviourEx obs, params string[] id)
        {
            ClearObserver();
            AttachObserver(obs);

            IsPurchasing = true;
            // The params array is stored as given; a call with no ids stores an empty array.
            ProductID = id;
        }

        /// <summary>
        /// 有効化されたときに呼ばれます
        /// </summary>
        public virtual void OnEnable()
        {
            // Subclasses call this last, after their own init step.
            IsInit = true;
        }

        /// <summary>
        /// 無効化されたときに呼ばれます
        /// </summary>
        public abstract void OnDisable();


        public virtual void OnApplicationQuit()
        {
            // Cleared so the next OnEnable runs plugin init again.
            IsInit = false;
        }

        /// <summary>
        /// 観測者にメッセージを送信する
        /// </summary>
        /// <param name="type">メッセージタイプ</param>
        /// <param name="obj">メッセージデータ</param>
        /// <returns>送信が成功したか</returns>
        protected bool SendSubjectMessage(eSendType type, params object[] obj)
        {
            // Clearing first leaves this command as the only queued entry when it is sent.
            m_pSubjectData.Clear();
            m_pSubjectData.Add(type, obj);
            return SendSubject();
        }

    }


    /// <summary>
    /// Android用課金アイテムクラス
    /// </summary>
    private sealed class cPurchase_Android : cPurchaseItem
    {

        public cPurchase_Android() : base() { }

        public override void RequestProductData(cMonoBehaviourEx obs, string[] id)
        {
            base.RequestProductData(obs, id);

            // Product lookup is not offered on Android. Every request is answered at once with
            // ProductListRequestFailed and a fixed message, and IsPurchasing is left unchanged.
            SendSubjectMessage(eSendType.ProductListRequestFailed, "課金アイテムの情報取得はiOS専用の機能です。");

        }


        public override void Purchase(cMonoBehaviourEx obs, string id, string developerPayload)
        {
            base.Purchase(obs, id, developerPayload);

            // Results arrive later through the plugin events hooked in OnEnable.
            Prime31.GoogleIAB.purchaseProduct(id, developerPayload);
        }


        public override void ConsumePurchase(cMonoBehaviourEx obs, string product_id)
        {
            base.ConsumePurchase(obs, product_id);

            Prime31.GoogleIAB.consumeProduct(product_id);
        }


        public override void OnEnable()
        {

            // IsCallbackInit keeps the handlers from being added twice if OnEnable runs again
            // before OnDisable.
            if (IsCallbackInit == false)
            {

                Prime31.GoogleIABManager.billingSupportedEvent += OnBillingSupported;
                Prime31.GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
                Prime31.GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
                Prime31.GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
                Prime31.GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
                Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerification;
                Prime31.GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
                Prime31.GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
                Prime31.GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
                IsCallbackInit = true;

            }

            // Init runs only while IsInit is false (base.OnEnable sets it at the end) and is
            // skipped when GlobalDefine is null. The key is read from the LICENSE_KEY_ANDROID
            // entry.
            if (IsInit == false && cSystem.GlobalDefine != null)
            {
                Prime31.GoogleIAB.init((string)cSystem.GlobalDefine.GetValue("LICENSE_KEY_ANDROID"));
            }

            // Plugin logging is enabled only in debug builds.
            bool bLog = true;
            if (!Debug.isDebugBuild)
            {
                bLog = false;
            }
            Prime31.GoogleIAB.enableLogging(bLog);
            Debug.Log("[Info]GoogleIAB.init");

            base.OnEnable();
        }


        public override void OnDisable()
        {
            // Unhooks only what OnEnable hooked; resetting IsCallbackInit lets the next OnEnable
            // subscribe again.
            if(IsCallbackInit)
            {
                Prime31.GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
                Prime31.GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
                Prime31.GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
                Prime31.GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
                Prime31.GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
                Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnPurchaseCompleteAwaitingVerification;
                Prime31.GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
                Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
                Prime31.GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;

                IsCallbackInit = false;

                Debug.Log("[Info]GoogleIAB Disable");
            }
        }


        public override void OnApplicationQuit()
        {
            // The service is unbound only if OnEnable has run since the last quit.
            if (IsInit)
            {
                Prime31.GoogleIAB.unbindService();
            }

            base.OnApplicationQuit();
        }


        #region Action

        private void OnBillingSupported()
        {
            Debug.Log("[Info]GoogleIAB.OnBillingSupported");
            // Queries the ids from the latest Purchase or Restore; ProductID is null if neither
            // has run yet.
            Prime31.GoogleIAB.queryInventory(ProductID);

            SendSubjectMessage(eSendType.BillingSupported);
        }


        private void OnBillingNotSupported(string error_message)
        {
            Debug.Log("[Info]GoogleIAB.not OnBillingSupported");
            IsPurchasing = false;

            SendSubjectMessage(eSendType.BillingNotSupported, error_message);
        }


        /// <summary>
        /// The plugin's purchase object is passed through as the only argument, and IsPurchasing is
        /// left raised.
        /// </summary>
        private void OnPurchaseSucceeded(Prime31.GooglePurchase purchase)
        {
            SendSubjectMessage(eSendType.PurchaseSucceeded, purchase);
        }


        private void OnPurchaseFailed(string error_message, int response)
        {
            IsPurchasing = false;

            SendSubjectMessage(eSendType.PurchaseFailed, error_message, response);
        }


        /// <summary>
        /// Forwarded as ReceiptSucceeded with the data string first and the signature second.
        /// </summary>
        private void OnPurchaseCompleteAwaitingVerification(string data, string signature)
        {
            SendSubjectMessage(eSendType.ReceiptSucceeded, data, signature);
        }


        /// <summary>
        /// Inventory results are reported as RestoreFinished, with the purchase list first and the
        /// SKU list second; IsPurchasing is not changed.
        /// </summary>
        private void OnQueryInventorySucceeded(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skus)
        {
            Debug.Log("[Info]GoogleIAB.OnQueryInventorySucceeded");
            SendSubjectMessage(eSendType.RestoreFinished, purchases, skus);
        }


        private void OnQueryInventoryFailed(string error_message)
        {
            Debug.Log("[Info]GoogleIAB.OnQueryInventoryFailed");
            IsPurchasing = false;

            SendSubjectMessage(eSendType.RestoreFailed, error_message);
        }


        private void OnConsumePurchaseSucceeded(Prime31.GooglePurchase purchase)
        {
            Debug.Log("[Info]GoogleIAB.OnConsumePurchaseSucceeded");
            IsPurchasing = false;

            SendSubjectMessage(eSendType.ConsumePurchaseSucceeded, purchase);
        }


        private void OnConsumePurchaseFailed(string error_message)
        {
            Debug.Log("[Info]GoogleIAB.OnConsumePurchaseFailed");
            Debug.Log("[Info]error_message = " + error_message);
            // Failure also ends the busy state, so Purchase and Restore accept new requests again.
            IsPurchasing = false;

            SendSubjectMessage(eSendType.ConsumePurchaseFailed, error_message);
        }

        #endregion

    }

}
