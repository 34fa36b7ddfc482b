/*
 * Applies currency changes to the local profile's wallet first, then reports them to the server.
 * Earn and Pay go through MockEarning, which updates the wallet, fires a "<currency>WalletChanged"
 * event and resolves with the new view. Only after that succeeds is a transaction posted, and the
 * server's reply goes to SetWalletBalance, which overwrites the local amount and fires the same
 * event. GetWallet and GetWallets read the local profile and resolve at once.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.MetaGame.Shop;
using RSG;
using System;
using System.Collections.Generic;
namespace AlreNor.Services.MetaGame.Money
{
	public static class MoneyController
	{
		public static IPromise<WalletView> Earn(CURRENCY currency, int amount, TransactionSource cause = TransactionSource.NONE)
		{
			// If MockEarning rejects, this callback is skipped and nothing is sent. The request
			// below is not chained into the returned promise, so the caller gets the local view
			// straight away and the server balance lands later.
			return MockEarning(currency, amount).Then(delegate(WalletView walletView)
			{
				// One timestamp feeds both "timestamp" and the "amountKey" input, so the two must
				// come from this single read.
				double timeStamp = DataCache.GetTimeStamp();
				JSONObject body = new JSONObject
				{
					{
						"amount",
						amount
					},
					{
						"source",
						(int)cause
					},
					{
						"timestamp",
						timeStamp
					},
					{
						"amountKey",
						Encryption.Encrypt(amount, timeStamp)
					},
					{
						"currency",
						CURRENCY_METHODS.GetString(currency)
					}
				};
				DataLoader.GetOne<Transaction>("/money_transaction/earn", "transaction", body).Then(delegate(Transaction transaction)
				{
					SetWalletBalance(currency, transaction.Balance);
				});
				return walletView;
			});
		}

		public static IPromise<WalletView> Pay(CURRENCY currency, int amount, TransactionSource cause = TransactionSource.NONE)
		{
			return MockPayment(currency, amount).Then(delegate(WalletView walletView)
			{
				double timeStamp = DataCache.GetTimeStamp();
				JSONObject body = new JSONObject
				{
					{
						"amount",
						amount
					},
					{
						"source",
						(int)cause
					},
					{
						"timestamp",
						timeStamp
					},
					{
						"amountKey",
						Encryption.Encrypt(amount, timeStamp)
					},
					{
						"currency",
						CURRENCY_METHODS.GetString(currency)
					}
				};
				DataLoader.GetOne<Transaction>("/money_transaction/pay", "transaction", body).Then(delegate(Transaction transaction)
				{
					SetWalletBalance(currency, transaction.Balance);
				});
				return walletView;
			}).Catch((Exception error) => Promise<WalletView>.Rejected(error));
		}

		public static IPromise<WalletView> MockPayment(CURRENCY currency, int amount)
		{
			// A payment is an earning of the negated amount: Pay(COINS, 50) calls
			// AddToWallet(COINS, -50).
			return MockEarning(currency, -amount);
		}

		public static IPromise<WalletView> MockEarning(CURRENCY currency, int amount)
		{
			SelfUser myLocalProfile = Account.GetMyLocalProfile();
			try
			{
				myLocalProfile.AddToWallet(currency, amount);
			}
			catch (Exception ex)
			{
				// A throw from AddToWallet becomes the rejection, and no change event fires.
				return Promise<WalletView>.Rejected(ex.GetBaseException());
			}
			WalletView wallet = myLocalProfile.GetWallet(currency);
			// The event name is the enum name plus a suffix, so COINS gives "COINSWalletChanged",
			// which is the same string WalletComponent listens on.
			EventDispatcher.Trigger(currency + "WalletChanged", wallet);
			return Promise<WalletView>.Resolved(wallet);
		}

		public static IPromise<WalletView> SetWalletBalance(CURRENCY currency, int balance)
		{
			SelfUser myLocalProfile = Account.GetMyLocalProfile();
			myLocalProfile.SetWalletBalance(currency, balance);
			WalletView wallet = myLocalProfile.GetWallet(currency);
			EventDispatcher.Trigger(currency + "WalletChanged", wallet);
			return Promise<WalletView>.Resolved(wallet);
		}

		public static IPromise<WalletView> GetWallet(CURRENCY currency)
		{
			return Promise<WalletView>.Resolved(Account.GetMyLocalProfile().GetWallet(currency));
		}

		public static IPromise<Dictionary<CURRENCY, WalletView>> GetWallets()
		{
			return Promise<Dictionary<CURRENCY, WalletView>>.Resolved(Account.GetMyLocalProfile().GetWallets());
		}
	}
}
