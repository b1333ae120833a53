using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_ANDROID
using Prime31;
#endif

namespace Prime31
{
	public class IABManager : MonoBehaviour
	{
		static IABManager m_inst = null;
		
		public enum CurrencyCode
		{
			Invalid = -1, USD, KRW,
		}
		
		public static IABManager Inst
		{
			get
			{
				if (m_inst == null)
				{
					GameObject goManager = GameObject.Find("IABManager");
					m_inst = goManager.GetComponent<IABManager>();
				}
				return m_inst;
			}
		}
		
		// -1:invalid, 0:USD, 1:KRW
		CurrencyCode m_currencyCode = CurrencyCode.Invalid;
		public CurrencyCode currencyCode
		{
			get
			{
				if(m_currencyCode == CurrencyCode.Invalid)
				{
					if (Application.systemLanguage == SystemLanguage.Korean)
					{
						m_currencyCode = CurrencyCode.KRW;
					}
					else
					{
						m_currencyCode = CurrencyCode.USD;
					}
				}
				
				return m_currencyCode;
			}
		}

		//purchase result
		bool m_requestVR;
		public bool requestVR
		{
			get{ return m_requestVR; }
			set{ m_requestVR = value; }
		}
		
		string m_productId;
		public string productId
		{
			get{ return m_productId; }
			set{ m_productId = value; }
		}

#if UNITY_ANDROID
		void Start()
		{
			string base64Key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
			GoogleIAB.init(base64Key);
			
			// enable logging for easier debugging. Be sure to call this AFTER GoogleIAB.init
			GoogleIAB.enableLogging(true);
		}
		
		void OnEnable()
		{
			// Listen to all events
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		
		void OnDisable()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		
		void billingSupportedEvent()
		{
			Debug.Log ("billingSupportedEvent");
		}
		
		public void requestProductList_GOOGLE()
		{
			List<string> productList = new List<string>();

			foreach(KeyValuePair<int, CSVInAppPurchaseInfo> iter in CSVManager.Inst.inAppPurchaseInfo)
			{
				productList.Add(iter.Value.googleKey);
			}

			GoogleIAB.queryInventory(productList.ToArray());
		}
		
		void billingNotSupportedEvent(string error)
		{
			Debug.Log("billingNotSupportedEvent: " + error);
		}
		
		void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

			if(skus.Count > 0)
			{
				if(skus[0].priceCurrencyCode == "KRW")
				{
					m_currencyCode = CurrencyCode.KRW;
				}
				else
				{
					m_currencyCode = CurrencyCode.USD;
				}
			}

			if(purchases.Count > 0)
			{
				StartCoroutine("VerifyReceipt_google", purchases);
			}
		}

		IEnumerator VerifyReceipt_google(List<GooglePurchase> purchases)
		{
			foreach(GooglePurchase gp in purchases)
			{
				if(gp.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
				{
					m_requestVR = true;
					m_productId = gp.productId;

					StartCoroutine(ProtocolManager.Inst.VerifyReceipt_google(gp.productId, gp.packageName, gp.purchaseToken, 
					                                                  Callback_VR_google));
					
					while(m_requestVR)
					{
						yield return null;
					}
				}
			}
		}
		
		public static void Callback_VR_google(int ret, ProtocolError error = ProtocolError.None, int errorCode = 0)
		{
			switch((ProtocolState)ret)
			{
			case ProtocolState.Ok:
				Inst.Consume(Inst.productId);
				break;
			case ProtocolState.Error:
				Inst.requestVR = false;
				Inst.productId = string.Empty;
				PopupManager.Inst.AddProtocolErroNotice(9, (int)error, errorCode, null);
				break;
			}
		}

		void queryInventoryFailedEvent(string error)
		{
			Debug.Log("queryInventoryFailedEvent: " + error);
		}
		
		void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
		{
			Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		}
		
		void purchaseSucceededEvent(GooglePurchase purchase)
		{
			Debug.Log("purchaseSucceededEvent: " + purchase);

			PopupManager.Inst.CloseLoading();

			m_requestVR = true;
			m_productId = purchase.productId;
			
			StartCoroutine(ProtocolManager.Inst.VerifyReceipt_google(purchase.productId, purchase.packageName, purchase.purchaseToken, 
			                                                  Callback_VR_google));
		}
		
		void purchaseFailedEvent(string error, int response)
		{
			Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);

			OnFailedPurchaseInApp();
		}
		
		void consumePurchaseSucceededEvent(GooglePurchase purchase)
		{
			Debug.Log("consumePurchaseSucceededEvent: " + purchase);

			OnSuccessPurchaseInAPP(purchase.productId, 1);

			Inst.requestVR = false;
			Inst.productId = string.Empty;
		}
		
		void consumePurchaseFailedEvent(string error)
		{
			Debug.Log("consumePurchaseFailedEvent: " + error);

			OnFailedPurchaseInApp();

			Inst.requestVR = false;
			Inst.productId = string.Empty;
		}
#endif
		// you can reference the purchaseCompleteAwaitingVerificationEvent event to get the raw, encrypted receipt to send to your service to verify
		// using your own service: https://developer.android.com/training/in-app-billing/purchase-iab-products.html#verify-purchase
		public void QueryInventory(string[] productIds)
		{
#if UNITY_ANDROID
			GoogleIAB.queryInventory(productIds);
#endif
		}
		
		public void Purchase(string productId)
		{
#if UNITY_ANDROID
			GoogleIAB.purchaseProduct(productId);
#endif
		}
		
		public void Purchase(string productId, string payload)
		{
#if UNITY_ANDROID
			GoogleIAB.purchaseProduct(productId, payload);
#endif
		}
		
		public void Consume(string productId)
		{
#if UNITY_ANDROID
			GoogleIAB.consumeProduct(productId);
#endif
		}
		
		public void Consume(string[] productIds)
		{
#if UNITY_ANDROID
			GoogleIAB.consumeProducts(productIds);
#endif
		}

		public void OnFailedPurchaseInApp()
		{
			Debug.Log("[Debug] OnFailedPurchaseInApp");
			PopupManager.Inst.CloseLoading();
		}

		public void OnCancelledPurchaseInApp()
		{
			Debug.Log("[Debug] OnCancelledPurchaseInApp");
			PopupManager.Inst.CloseLoading();
		}
		
		public void OnSuccessPurchaseInAPP(string productID, int marketCode)
		{
			foreach( KeyValuePair<int,CSVInAppPurchaseInfo> iter in CSVManager.Inst.inAppPurchaseInfo)
			{
				CSVInAppPurchaseInfo inappInfo = iter.Value;
				if(inappInfo.googleKey == productID)
				{
					if(inappInfo.key == 1000) {
						if((UserData.Inst.@dynamic.salePurchased & 1) > 0) {
							return;
						}
					}
					if(inappInfo.key == 1001) {
						if((UserData.Inst.@dynamic.salePurchased & 2) > 0) {
							return;
						}
					}
					
					if(inappInfo.key == 1000)
					{
						UserData.Inst.@dynamic.salePurchased = (UserData.Inst.@dynamic.salePurchased | 1);
					}
					else if(inappInfo.key == 1001)
					{
						UserData.Inst.@dynamic.salePurchased = (UserData.Inst.@dynamic.salePurchased | 2);
					}

					switch((Const.ItemCategory)inappInfo.itemCategory)
					{
					case Const.ItemCategory.Cash:
						UserData.Inst.TrackPurchase("Cash", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					case Const.ItemCategory.Coin:
						UserData.Inst.TrackPurchase("Coin", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					case Const.ItemCategory.Heart:
						UserData.Inst.TrackPurchase("Heart", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					case Const.ItemCategory.Character:
						UserData.Inst.TrackPurchase("Character", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					case Const.ItemCategory.Skill:
						UserData.Inst.TrackPurchase("Skill", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					case Const.ItemCategory.Package:
						UserData.Inst.TrackPurchase("Package", "USD", inappInfo.priceDollar, inappInfo.count, marketCode);
						break;
					default:
						Debug.LogError("[IABManager] OnSuccessPurchaseInAPP Invalid ItemCategory : "+inappInfo.itemCategory);
						break;
					}
					break;
				}
			}

			
			StartCoroutine(ProtocolManager.Inst.GetUserPurchaseItem(productID, marketCode, CallbackGetPurchaseItem));
		}


		//protocol callback func start
		
		public static void CallbackGetPurchaseItem(int ret, ProtocolError error, int errorCode)
		{
			switch((ProtocolState)ret)
			{
			case ProtocolState.Ok:
				PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 115, null, false);
				break;
			case ProtocolState.Error:
				PopupManager.Inst.AddProtocolErroNotice(20, (int)error, errorCode, null);
				break;
			default:
				Debug.LogError("[CallbackGetPurchaseItem] Invalid Ret : " + ret);
				break;
			}
		}
		
		//protocol callback func end
	}
}
