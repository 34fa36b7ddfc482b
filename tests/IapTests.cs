// In-app purchases on the store stand-in (opened once by EngineTest): prices, refused and paid purchases,
// the transaction event built from the receipt, restore, and subscriptions read from their receipt.
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.ExternalServices.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Subscriptions = AlreNor.Services.ExternalServices.IAP.SubscriptionManager;

public class IapTests : EngineTest
{
	[Fact]
	public void Store_shows_the_localized_price_and_refuses_an_unpaid_purchase_and_restore()
	{
		var price = new GameObject("Price");
		var text = price.AddComponent<Text>();
		// A setter for a known product fills in the localized price within 0.5 s, while one for an
		// unknown bundle keeps the "$..." placeholder.
		price.AddComponent<InAppPurchasePriceTextSetter>().inAppBundle = NoAds;
		var unknown = new GameObject("Unknown");
		var unknownText = unknown.AddComponent<Text>();
		unknown.AddComponent<InAppPurchasePriceTextSetter>().inAppBundle = "com.sausageflip.game.unknown";
		Assert.True(EngineHost.RunUntil(() => text.text == "$2.99", 0.5f));
		Assert.Equal("$...", unknownText.text);

		Product failed = null;
		// The failure listener lives only as long as the price object; the declined purchase must
		// raise it with the product it refused.
		EventListenerCenter.Default.SubscribeUntilDestroy<Product>(IAPManager.ProductPurchaseFailNotification, price, p => failed = p, null);
		Assert.Contains("PaymentDeclined", Fails(IAPManager.Instance.BuyProductID(NoAds)).Message);
		Assert.Equal(NoAds, failed.definition.id);
		Assert.Contains("not found", Fails(IAPManager.Instance.BuyProductID("com.sausageflip.game.unknown"), 0f).Message);
		// Restoring also fails while purchases are not paid.
		Fails(IAPManager.Instance.RestorePurchases(), 0f);
	}

	[Fact]
	public void Paid_purchase_completes_and_sends_the_transaction_read_from_its_receipt()
	{
		Product bought = null;
		EventListenerCenter.Default.SubscribeUntilDestroy<Product>(IAPManager.ProductPurchasedNotification, new GameObject(), p => bought = p, null);
		// Paying is switched on only around this purchase, and the finally resets the static flag
		// so later tests see refused purchases again.
		StoreStandIn.PayPurchases = true;
		try
		{
			Assert.Equal(PurchaseProcessingResult.Complete, Await(IAPManager.Instance.BuyProductID(NoAds)));
		}
		finally
		{
			StoreStandIn.PayPurchases = false;
		}
		Assert.Equal(NoAds, bought.definition.id);
		string transaction = Logs.Find(l => l.StartsWith("[Analytics] in_app_transaction_succeeded {"));
		// The analytics line lists product, currency, quantity and unit price, then the receipt,
		// whose orderId must equal the product's transaction id, and a signature.
		Assert.StartsWith("[Analytics] in_app_transaction_succeeded {product_id=" + NoAds + ", currency=USD, quantity=1, unit_price=2.99,", transaction);
		Assert.Contains("\"orderId\":\"" + bought.transactionID + "\"", transaction);
		Assert.Contains(", signature=", transaction);
	}

	[Fact]
	public void Subscription_manager_reads_an_ended_subscription_then_a_paid_one_from_its_receipt()
	{
		var subscriptions = Subscriptions.Instance;
		// A fresh event keeps listeners added by earlier tests from running.
		subscriptions.OnSubscriptionEnded = new Subscriptions.OnSubscriptionEndedEvent();
		string ended = null;
		subscriptions.OnSubscriptionEnded.AddListener(id => ended = id);
		// A cached subscribed flag with no receipt makes Init report the subscription as ended,
		// fire the event with its SKU and show no free-trial state.
		DataCache.CacheValue("IsSubscribedTo" + SubSku, true);  // subscribed on an earlier run, no receipt now
		Assert.True(Await(subscriptions.Init()));
		Assert.False(subscriptions.IsSubscribed(SubSku));
		Assert.Equal(SubSku, ended);
		Assert.False(subscriptions.WentAfterFreeTrial(SubSku));

		StoreStandIn.PayPurchases = true;
		try
		{
			Await(IAPManager.Instance.BuyProductID(Sub));
		}
		finally
		{
			StoreStandIn.PayPurchases = false;
		}
		// Init(true) rereads the receipt from the paid purchase, so the product counts as
		// subscribed, past its free trial, and the cached flag is written as true.
		Assert.True(Await(subscriptions.Init(true)));
		Assert.True(subscriptions.IsSubscribed(SubSku));
		Assert.True(subscriptions.WentAfterFreeTrial(SubSku));
		Assert.True(DataCache.GetValue("IsSubscribedTo" + SubSku).AsBool);
	}
}
