/*
 * Wraps the LabCave Bridge billing layer for the game's in-app purchases. Awake registers the four
 * products, subscribes to billing events and starts the store. Once billing connects, product
 * details are fetched, and each InApps.Ids entry is either unlocked in the shop or passed to
 * ShopManager.TryRefund, depending on whether the platform reports it as purchased. BuyProduct
 * stores a single pending callback and starts a purchase. A successful transaction or consume
 * event runs UnlockProducts, which invokes that callback and reports the sale to analytics.
 * Failures show a generic dialog for the listed billing error codes and stay silent for a user
 * cancel.
 */
using UnityEngine;
using LabCave;
using Game.Utils;
using Game.Managers;
using System;

using System.Text.RegularExpressions;
namespace Game.Managers
{
  public class InAppsManager : Singleton<InAppsManager>
  {
    /// <summary>
    /// Callback for the purchase started by the latest BuyProduct call. A second call before the
    /// result arrives replaces it, so only the newest caller is told of a success. It stays set
    /// after use, so any later successful unlock fires it again until BuyProduct replaces it.
    /// </summary>
    System.Action<string> _unlockProductResultAction;
    System.Action<string> _unlockProductRestoreResultAction;

    /// <summary>
    /// Invoked by onRestoreComplete with the restore result, after the result dialog has been
    /// shown.
    /// </summary>
    System.Action<bool> _restoreProductResultAction;

    void Awake()
    {
      base.Awake();
      // Product ids are InApps.Prefix followed by the enum member's name, the same concatenation
      // used when ownership is checked in onRetriveProductsFinised.
      LabCave.Bridge.addProduct(InApps.Prefix + InApps.Ids.weapon1);
      LabCave.Bridge.addProduct(InApps.Prefix + InApps.Ids.grenades1);
      LabCave.Bridge.addProduct(InApps.Prefix + InApps.Ids.health1);
      LabCave.Bridge.addProduct(InApps.Prefix + InApps.Ids.armor1);

      Bridge.addEventListener(BillingManager.ON_PRODUCT_PURCHASED);
      Bridge.addEventListener(BillingManager.ON_PRODUCT_CONSUMED);

      Bridge.OnProductConsumed += onProductConsumed;

      Bridge.addEventListener(BillingManager.ON_BILLING_SETUP_FINISHED);
      // onBillingConnected detaches itself after its first result, so product retrieval is started
      // at most once from this subscription.
      Bridge.OnBillingConnected += onBillingConnected;

      Bridge.EnableImmersiveMode();

      Bridge.OnTransactionComplete += onTransactionComplete;
      Bridge.SubscribeInAppPurchases();

      // Store loading starts only after every handler above is attached, so events it raises find
      // their handlers in place.
      Bridge.loadStore();
    }


    /// <summary>
    /// Only one purchase callback is held. successAction receives the product id when
    /// UnlockProducts runs for a successful transaction or consume event, and passing null clears
    /// any earlier callback.
    /// </summary>
    public void BuyProduct(string productId, System.Action<string> successAction = null)
    {
      _unlockProductResultAction = successAction;
      Bridge.buyProduct(productId);
    }

    /// <summary>
    /// Returns the Bridge product's price as text, or "-" when the Bridge has no product with that
    /// id.
    /// </summary>
    public string GetPrice(string productIdentifier)
    {
      if(Bridge.GetProductById(productIdentifier) != null)
      {
        return Bridge.GetProductById(productIdentifier).GetPrice().ToString();
      }
      else
      {
        return "-";
      }
    }

    public string GetProductCurrencySymbol(string productIdentifier)
    {
      if(LabCave.Bridge.getProductLocalizedPrice(productIdentifier) != null)
      {
        // Captures the first run of characters that are not digits, commas, dots or spaces. For
        // "€1,99" the match is "€", and for "1.99 US$" it is "US$".
        Regex regex = new Regex(@"([^\d,. ]+)");
        
        Match mach = regex.Match(Bridge.getProductLocalizedPrice(productIdentifier));
        if(mach.Success)
        {
          return mach.Groups[1].Value;
        }
      }

      // Reached when the Bridge has no localized price, or when the price holds only digits and
      // separators, such as "1.99".
      return string.Empty;
    }

    /// <summary>
    /// Success is unlocked as a purchase rather than a restore, so it fires the BuyProduct callback
    /// and the analytics event.
    /// </summary>
    void onTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
    {
      Debug.Log("onTransactionComplete - " + state + " - " + productIdentifier + " - " + error + " - " + isSuccess);
      if(isSuccess)
      {
        UnlockProducts(productIdentifier, false);
      }
      else
      {
        // A setup-finished code or a user cancel shows nothing. Any error code not listed in the
        // branches below is also silent.
        if(error == BillingManager.ON_BILLING_SETUP_FINISHED || error == BillingManager.BILLINGHELPERR_USER_CANCELLED)
        {
          
        } 
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE ||
          error == BillingManager.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR ||
          error == BillingManager.BILLING_RESPONSE_RESULT_ERROR ||
          error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
      }
    }

    /// <summary>
    /// Uses the same outcome handling as onTransactionComplete, applied to the consume event. A
    /// successful consume also calls UnlockProducts as a purchase, so the purchase callback and the
    /// analytics event run from here too.
    /// </summary>
    public void onProductConsumed(bool isSuccess, string productIdentifier, string error)
    {
      Debug.Log("onProductConsumed - " + isSuccess);
      if(isSuccess)
      {
        UnlockProducts(productIdentifier, false);
      }  
      else
      {
        if(error == BillingManager.ON_BILLING_SETUP_FINISHED || error == BillingManager.BILLINGHELPERR_USER_CANCELLED)
        {
          
        } 
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
        else if(error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE ||
          error == BillingManager.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR ||
          error == BillingManager.BILLING_RESPONSE_RESULT_ERROR ||
          error == BillingManager.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED)
        {
          Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
        }
      } 
    }

    void onRestoreComplete(bool resultIsSucceeded)
    {
      Debug.Log("onRestoreComplete - " + resultIsSucceeded);
      if(resultIsSucceeded)
      {
        Bridge.showMessage("Restore Succeeded", "Your purchases has been restored successfully.");
      }
      else
      {
        Bridge.showMessage("Restore Failed", "An error occurred while restoring your purchases. Please try again later.");
      }

      if(_restoreProductResultAction != null)
      {
        _restoreProductResultAction(resultIsSucceeded);
      }
    }

    /// <summary>
    /// Picks the purchase or restore callback by isRestore and passes it the product id. Purchases
    /// then send one real-money analytics event with quantity 1, source "Store" and the Bridge
    /// product's price and currency code. Restores send no analytics event.
    /// </summary>
    void UnlockProducts(string productIdentifier, bool isRestore)
    {
      ProductTemplate productTemplate = Bridge.GetProductById(productIdentifier);

      if(!isRestore)
      {
        if(_unlockProductResultAction != null)
        {
          _unlockProductResultAction(productIdentifier);
        }
      }
      else
      {
        if(_unlockProductRestoreResultAction != null)
        {
          _unlockProductRestoreResultAction(productIdentifier);
        }
      }

      if(!isRestore)
      {
        AnalyticsManager.Instance.SendEventRealMoneyPurchase(productIdentifier, 1, "Store", productTemplate.GetPrice(), productTemplate.GetCurrencyCode());
      }
    }

    void onBillingConnected(bool isSuccess)
    {
      Debug.Log("onBillingConnected - " + isSuccess);
      // Unsubscribed on the first result, so a later connect event does not start a second product
      // retrieval.
      Bridge.OnBillingConnected -= onBillingConnected;

      if(isSuccess)
      {
        // The retrieval listener is attached only after a successful connection, and the details
        // request is made last, once the handler is in place.
        Bridge.addEventListener(BillingManager.ON_RETRIEVE_PRODUC_FINISHED);
        Bridge.OnRetrieveProductFinished += onRetriveProductsFinised;
        Bridge.RetrieveProducDetails();
      }
    }

    void onRetriveProductsFinised(bool isSuccess)
    {
      Debug.Log("onRetriveProductsFinised - " + isSuccess);
      // Detaches itself after one result, like onBillingConnected. If retrieval fails, no shop
      // item is unlocked or refunded.
      Bridge.OnRetrieveProductFinished -= onRetriveProductsFinised;

      if(isSuccess)
      {
        foreach(InApps.Ids item in Enum.GetValues(typeof(InApps.Ids)))
        {
          // Ids are built with the same prefix concatenation as in Awake. Owned products are
          // unlocked in the shop; any product the platform does not report as purchased is passed
          // to TryRefund.
          if(LabCave.Bridge.IsProductPurchased(InApps.Prefix + item))
          {
            Debug.Log("onRetriveProductsFinised - Product " + InApps.Prefix + item + " is purchased");
            ShopManager.Instance.UnlockInAppItem(InApps.Prefix + item);
          }
          else
          {
            Debug.Log("onRetriveProductsFinised - Product " + InApps.Prefix + item + " is NOT purchased");
            ShopManager.Instance.TryRefund(InApps.Prefix + item);
          }
        }
      }
    }
  }
}
