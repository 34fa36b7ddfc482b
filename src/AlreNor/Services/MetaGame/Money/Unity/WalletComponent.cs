/*
 * Keeps an AmountCurrencyComponent showing one wallet's local amount and currency name. It
 * refreshes once on Awake and again whenever the matching "<currency>WalletChanged" event is
 * dispatched.
 */
using AlreNor.Services.DevTools.Event;
using AlreNor.Services.MetaGame.Shop;
using AlreNor.Services.UI.UltimateConsole;
using System;
using UnityEngine;
namespace AlreNor.Services.MetaGame.Money.Unity
{
	public class WalletComponent : ComponentListenerRef
	{
		public CURRENCY Currency;

		public AmountCurrencyComponent AmountCurrencyComponent;

		private void Awake()
		{
			if (AmountCurrencyComponent != null)
			{
				// Awake runs before Start for objects active at scene load, so this currency is
				// already in place when the display's Init picks its setting.
				AmountCurrencyComponent.Currency = Currency;
			}
			Refresh();
			EventDispatcher.Listen<WalletView>(this, Currency + "WalletChanged", delegate(WalletView data)
			{
				Refresh();
			});
		}

		private void Refresh()
		{
			if (AmountCurrencyComponent == null)
			{
				return;
			}
			MoneyController.GetWallet(Currency).Then(delegate(WalletView wallet)
			{
				if (AmountCurrencyComponent.CurrencyAmount != null)
				{
					AmountCurrencyComponent.CurrencyAmount.text = wallet.Amount.ToString();
				}
				if (AmountCurrencyComponent.CurrencyName != null)
				{
					AmountCurrencyComponent.CurrencyName.text = wallet.Currency.ToString();
				}
			}).Catch(delegate(Exception e)
			{
				ShellLog.Log(e);
			});
		}
	}
}
