/*
 * Exercises the crystal store after OpenStore makes a new player, enters the store and dismisses
 * its two tips. Purchases go through IAPCross. Its answer is unpaid unless AnswerPaidForTests is
 * set, which the second test does only for one confirmation. The tests check crystals, currency,
 * the purchase statistic and the result dialog for both answers, and exchanges with and without
 * crystals.
 */
using IAPC.Android.Core;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StoreTests
{
  static GameHost OpenStore()
  {
    GameHost host = Game.NewPlayer("Alice");
    host.Do("click ButtonLoadCrystalStore");
    // the store's crystal tips (CrystalsCurrency, then CrystalsCurrency2) hold the buttons until clicked away
    host.Do("click ButtonToolTipClicked");
    host.Do("click ButtonToolTipClicked");
    return host;
  }

  [Fact]
  public void APurchaseIsAnsweredUnpaidAndACrystalIsExchangedFor500Etherium()
  {
    GameHost host = OpenStore();
    Assert.Equal("fe_crystal_store", Application.loadedLevelName);
    Assert.NotNull(LevelManager.GetFEObject().GetComponent<CrystalStoreObject>());

    // Product 1 is the 200-crystal offer. Unpaid, it leaves 10 crystals and 100 currency.
    host.Do("click StoreCrystalPurchase 1");
    host.Do("click StoreConfirmCrystalPurchase");
    Assert.Equal(10, ProfileManager.GetCrystals());
    Assert.Equal(100, ProfileManager.GetCurrency());
    Assert.EndsWith("dialog=Purchase Cancelled: Your purchase of 200 crystals has been cancelled.", GameHost.StateLine());

    host.Do("click MessageDialogClose");
    host.Do("click StoreCrystalExchange");
    // One crystal buys 500 currency: 10→9 crystals and 100→600.
    host.Do("click StoreConfirmCrystalExchange");
    Assert.Equal(9, ProfileManager.GetCrystals());
    Assert.Equal(600, ProfileManager.GetCurrency());
  }

  [Fact]
  public void APaidAnswerAddsThePurchasedCrystalsAndWithNoCrystalsTheExchangeGivesNothing()
  {
    GameHost host = OpenStore();
    host.Do("click StoreCrystalPurchase 0");
    IAPCross.AnswerPaidForTests = true;
    // The finally block restores the unpaid answer even if the click throws, so later tests see
    // the default.
    try
    {
      host.Do("click StoreConfirmCrystalPurchase");
    }
    finally
    {
      IAPCross.AnswerPaidForTests = false;
    }
    // Product 0 adds 50 crystals to the starting 10.
    Assert.Equal(60, ProfileManager.GetCrystals());
    Assert.Equal(50, ProfileManager.GetCurrentProfile().mStatsCrystalsPurchased);

    ProfileManager.AddCrystals(-60, ProfileManager.PlayerProfile.eTransactionType.Use);
    // Runs a frame so the store refreshes the exchange button before it is read.
    host.Run(0.1f);
    UnityEngine.UI.Button exchange = GameObject.Find("CrystalStoreGroup/StoreContent/ExchangeCrystalGroup/ButtonExchange").GetComponent<UnityEngine.UI.Button>();
    Assert.False(exchange.interactable);
    host.Do("click StoreCrystalExchange");
    host.Do("click StoreConfirmCrystalExchange");
    Assert.Equal(100, ProfileManager.GetCurrency());
  }
}
