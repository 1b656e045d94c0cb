/*
 * Drives the crystal store screen: static Initialize and Shutdown show and hide the StoreContent
 * panel under CrystalStoreGroup, and static Notify methods, called from outside, open the buy or
 * exchange confirmation panels and apply their results. The component instance hooks its handlers
 * to the IAPCross events in Awake, and OnGUI starts a connection whenever none exists or is in
 * progress. A confirmed buy starts an IAPCross purchase, and OnPurchaseComplete then credits the
 * crystals through NotifyReceivedCrystals and consumes the product. mCrystalPurchaseOrder carries
 * the chosen pack from NotifyBuyCrystals to NotifyConfirmBuyCrystals.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using IAPC.Android.Core;
using IAPC.Android.Util;

public class CrystalStoreObject : MonoBehaviour
{
	/// <summary>
	/// Pack chosen by the last NotifyBuyCrystals call: 0 buys the 50 pack and 1 the 200 pack,
	/// matching the eCrystalPurchase order; any other value makes NotifyConfirmBuyCrystals start no
	/// purchase.
	/// </summary>
	public static int mCrystalPurchaseOrder = 0;

	/// <summary>
	/// NotifyReceivedCrystals grants 200 for any value other than Crystals_50.
	/// </summary>
	public enum eCrystalPurchase
	{
		Crystals_50,
		Crystals_200
	}

	/// <summary>
	/// Static, so the handlers are added once per process even if another instance awakes; each
	/// extra subscription would run the handlers again for the same event.
	/// </summary>
	public static bool mIAPInitialized = false;

	//=-----------------------------------------------------------------------=
	public static void Initialize()
	{
		MainGameCamera.AvatarSetVisible(true);
		MainGameCamera.SetAvatarAtCamera(false);
		MainGameCamera.AvatarRequestIdle(false, false);
		MainGameCamera.ResetCenter(false);

		GameObject group = GameObject.Find("CrystalStoreGroup");
		// If the group is not in the scene this returns before the panel or title change, but the
		// camera calls above have already run.
		GameObject content = group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		if(content == null)
		{
			return;
		}

		// The exchange button needs at least one crystal, since one exchange spends one crystal.
		bool hasCrystals = ProfileManager.GetCrystals() > 0;

		Transform transform = content.transform.FindChild("ExchangeCrystalGroup/ButtonExchange");
		transform.GetComponent <Button>().interactable = hasCrystals;

		content.SetActive(true);
		UIManager.TitleGroupSetText("    Crystal", "  Exchange");
		UIManager.TitleSetOptionsResourcesEnabled(false, true);
	}

	//=-----------------------------------------------------------------------=
	public static void Shutdown()
	{
		GameObject group = GameObject.Find("CrystalStoreGroup");
		GameObject content = group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		if(content != null)
		{
			content.SetActive(false);
		}
	}

	//=-----------------------------------------------------------------------=
	void Awake() 
	{
		// The currency tooltip is shown only while its index is not yet set.
		ProfileManager.SetToolTipsIndex((int)ToolTipManager.eToolTipIndex.CrystalStore);
		if(ProfileManager.GetToolTipsIndex((int)ToolTipManager.eToolTipIndex.CrystalsCurrency) == false)
		{
			ToolTipManager.ToolTipActivate("CrystalsCurrency");
		}

		if(mIAPInitialized == false)
		{
			mIAPInitialized = true;

			IAPCross.Instance.IsDebugEnable = false;
			// In the editor, IAPCross returns a faked success, so purchases still reach
			// OnPurchaseComplete.
			IAPCross.Instance.FakeResultInEditor = IAPCross.FakeResults.SUCCESS;
			IAPCross.Instance.OnConnectCompleteEvent += OnConnectComplete;
			IAPCross.Instance.OnInventoryLoadCompleteEvent += OnInventoryLoadComplete;
			IAPCross.Instance.OnPurchaseCompleteEvent += OnPurchaseComplete;
			IAPCross.Instance.OnConsumeCompleteEvent += OnConsumeComplete;
		}
	}

	//=-----------------------------------------------------------------------=
	void OnApplicationQuit()
	{
		IAPCross.Instance.Dispose();
	}

	//=-----------------------------------------------------------------------=
	void OnDisable()
	{
	}

	//=-----------------------------------------------------------------------=
	void OnGUI()
	{
		// Because OnGUI runs on every GUI event, the button follows crystal changes made
		// elsewhere; an exchange that takes the count from 1 to 0 disables it on the next event.
		UIManager.TitleGroupUpdateCurrency();

		GameObject group   	= GameObject.Find("CrystalStoreGroup");
		GameObject content 	= group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		bool hasCrystals   	= ProfileManager.GetCrystals() > 0;
		Transform transform = content.transform.FindChild("ExchangeCrystalGroup/ButtonExchange");
		transform.GetComponent <Button>().interactable = hasCrystals;

		// A connect starts only when neither connected nor connecting, so repeated OnGUI calls
		// don't start parallel connects.
		if(IAPC.Android.Core.IAPCross.Instance.IsConnected == false)
		{
			if(IAPC.Android.Core.IAPCross.Instance.IsConnectInProgress == false)
			{
				string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
				// These product ids must match the ones used in NotifyConfirmBuyCrystals and
				// OnPurchaseComplete.
				IAPC.Android.Core.IAPCross.Instance.Connect(new string[] {"test_crystals_50", "test_crystals_200"}, publicKey);
			}
		}
		else
		{
		}
	}

	//=-----------------------------------------------------------------------=
	public static void NotifyBuyCrystals(int purchase_order)
	{
		// New buy requests are ignored while a purchase or consume runs, so the shown pack and
		// mCrystalPurchaseOrder don't change under a pending transaction.
		if(IAPC.Android.Core.IAPCross.Instance.IsPuchaseInProgress ||
		   IAPC.Android.Core.IAPCross.Instance.IsConsumeInProgress)
		{
			return;
		}

		GameObject group = GameObject.Find("CrystalStoreGroup");
		GameObject content = group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		if(content == null)
		{
			return;
		}

		// Any order other than 1 shows the 50 pack: 0 gives "50 Crystals" and "$0.99". These
		// labels are fixed strings, not read from the store.
		string strTitle  = (purchase_order == 1) ? "200 Crystals" : "50 Crystals";
		string strAmount = (purchase_order == 1) ? "$2.99" : "$0.99";
		Transform transform = content.transform.FindChild("PurchaseGroup/Purchase");
		if(transform == null)
		{
			return;
		}
		transform.FindChild("ItemTitle").GetComponent<Text>().text = strTitle;
		transform.FindChild("Amount").GetComponent<Text>().text = strAmount;

		// Set only after the panel is found, so an early return keeps the previous choice.
		mCrystalPurchaseOrder = purchase_order;

		transform.gameObject.SetActive(true);
	}

	//=-----------------------------------------------------------------------=
	public static void PurchaseCelebrate()
	{
		// celebrate
		MainGameCamera.AvatarRequestAnim(MainGameCamera.eAvatarAnim.Victory, true, 0f);

		// Spawns the "Last Stand" projectile at the avatar's spell position as the effect; skipped
		// when that type isn't found.
		Vector3 pos =  MainGameCamera.AvatarGetSpellPosition();
		tProjectileData projectileData = ProjectileManager.FindProjectileType("Last Stand");
		if(projectileData != null)
		{
			SceneObject spell = ProjectileManager.CreateInstance(projectileData, pos, Vector3.zero, null, 0f, false);
			GameManager.Instance.AddNewSceneObject(spell);
		}
	}

	//=-----------------------------------------------------------------------=
	public static void NotifyConfirmBuyCrystals()
	{
		// The panel closes straight after the request, and the outcome arrives later through
		// OnPurchaseComplete.
		if(mCrystalPurchaseOrder == 0)
		{
            IAPCross.Instance.Purchase("test_crystals_50", "DEVELOPER_PAYLOAD");
		}
		else
		if(mCrystalPurchaseOrder == 1)
		{
			IAPCross.Instance.Purchase("test_crystals_200", "DEVELOPER_PAYLOAD");
		}

		NotifyPurchaseClose();
	}

	//=-----------------------------------------------------------------------=
	public static void NotifyReceivedCrystals(eCrystalPurchase order)
	{
		if(order == eCrystalPurchase.Crystals_50)
		{
			// Recorded as a Purchase transaction, unlike the Exchange type used when selling.
			ProfileManager.AddCrystals(50, ProfileManager.PlayerProfile.eTransactionType.Purchase);
		}
		else
		{
			ProfileManager.AddCrystals(200, ProfileManager.PlayerProfile.eTransactionType.Purchase);
		}
		
		PurchaseCelebrate();
	}

	//=-----------------------------------------------------------------------=
	public static void NotifySellCrystals()
	{
		GameObject group = GameObject.Find("CrystalStoreGroup");
		GameObject content = group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		if(content == null)
		{
			return;
		}

		Transform transform = content.transform.FindChild("ExchangeGroup/Exchange");
		if(transform != null)
		{
			transform.gameObject.SetActive(true);
		}
	}

	//=-----------------------------------------------------------------------=
	public static void NotifyConfirmSellCrystals()
	{
		// One crystal exchanges for 500 currency. With zero crystals nothing changes, but the
		// celebration still plays and the panels close.
		int crystals = ProfileManager.GetCrystals();
		if(crystals >= 1)
		{
			ProfileManager.AddCrystals(-1, ProfileManager.PlayerProfile.eTransactionType.Exchange);
			ProfileManager.AddCurrency(500.0f);
		}
		
		PurchaseCelebrate();

		NotifyPurchaseClose();
	}

	//=-----------------------------------------------------------------------=
	public static void NotifyPurchaseClose()
	{
		GameObject group = GameObject.Find("CrystalStoreGroup");
		GameObject content = group != null ? group.transform.FindChild("StoreContent").gameObject : null;
		if(content == null)
		{
			return;
		}

		// Hides both confirmation panels, whichever one was open.
		Transform transform = content.transform.FindChild("PurchaseGroup/Purchase");
		transform.gameObject.SetActive(false);

		transform = content.transform.FindChild("ExchangeGroup/Exchange");
		transform.gameObject.SetActive(false);
	}

	private void OnConnectComplete(IAPCrossResult result) 
	{
		if (result.IsSuccess) 
		{
			// Inventory loads only after a successful connect; its successful result isn't used
			// further.
			IAPCross.Instance.LoadInventory();
		}
		else
		{
			UIManager.MessageDialog("Connection Error", result.Message);
		}
	}

	private void OnInventoryLoadComplete(IAPCrossResult result, List<Purchase> purchases, List<SkuDetail> products) 
	{
		if (result.IsSuccess) 
		{
		}
		else
		{
			UIManager.MessageDialog("Connection Error", "Unable to retrieve the list of available purchases.");
		}
   	}

	private void OnPurchaseComplete(IAPCrossResult result, Purchase purchase)
	{
		if (result.IsSuccess) 
		{
			// Crystals are credited before Consume is requested. Product ids other than the two
			// packs are neither credited nor consumed.
			if(purchase.ProductId == "test_crystals_50")
			{
				NotifyReceivedCrystals(eCrystalPurchase.Crystals_50);

				IAPCross.Instance.Consume("test_crystals_50");
			}
			else
			if(purchase.ProductId == "test_crystals_200")
			{
				NotifyReceivedCrystals(eCrystalPurchase.Crystals_200);

				IAPCross.Instance.Consume("test_crystals_200");
			}
		}
		else
		{
			// On failure, only the cancelled and refunded states show a message; other states show
			// nothing.
			if (purchase.PurchaseState == Purchase.PurchaseStates.CANCELLED) 
			{
				if(purchase.ProductId == "test_crystals_50")
				{
					UIManager.MessageDialog("Purchase Cancelled", "Your purchase of 50 crystals has been cancelled.");
				}
				else
				if(purchase.ProductId == "test_crystals_200")
				{
					UIManager.MessageDialog("Purchase Cancelled", "Your purchase of 200 crystals has been cancelled.");
				}
				else
				{
					UIManager.MessageDialog("Purchase Cancelled", "Your purchase has been cancelled.");
				}
			}
			else if (purchase.PurchaseState == Purchase.PurchaseStates.REFUNDED) 
			{
				UIManager.MessageDialog("Purchase Refunded", "Your purchase has been refunded.");
			}
		}
	}

	private void OnConsumeComplete(IAPCrossResult result, Purchase purchase)
	{			
	}
}
