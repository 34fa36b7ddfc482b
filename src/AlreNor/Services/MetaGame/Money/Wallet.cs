/*
 * Holds a single currency's amount and hands out read-only WalletView snapshots of it.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.MetaGame.Shop;
using System;
namespace AlreNor.Services.MetaGame.Money
{
	public class Wallet : IViewable<WalletView>
	{
		public readonly CURRENCY Currency;

		public int Amount
		{
			get;
			private set;
		}

		public Wallet(CURRENCY currency, int amount = 0)
		{
			Currency = currency;
			Amount = amount;
		}

		public int SetBalance(int amount)
		{
			Amount = amount;
			return Amount;
		}

		public int AddAmount(int amount)
		{
			// Rejects any change that would go below zero and leaves Amount untouched: with 10,
			// AddAmount(-15) throws. SetBalance has no such check.
			if (Amount + amount < 0)
			{
				throw new Exception("You don't have enough " + Currency);
			}
			Amount += amount;
			return Amount;
		}

		public WalletView GetView()
		{
			return new WalletView(Currency, Amount);
		}
	}
}
