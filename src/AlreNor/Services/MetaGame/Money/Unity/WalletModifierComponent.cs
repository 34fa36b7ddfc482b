/*
 * Wires a button that changes a wallet by the integer typed in a field. Positive values go to Earn
 * and negative ones go to Pay with the sign flipped, so "-30" pays 30.
 */
using AlreNor.Services.MetaGame.Shop;
using AlreNor.Services.UI.UltimateConsole;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace AlreNor.Services.MetaGame.Money.Unity
{
	public class WalletModifierComponent : MonoBehaviour
	{
		public Text CurrencyName;

		public InputField InputField;

		public Button AddButton;

		public CURRENCY Currency;

		private void Start()
		{
			// Returns before the listener is attached, so an IAP modifier does nothing.
			if (Currency == CURRENCY.IAP)
			{
				ShellLog.Log("Wallet modifiers cannot be setup for IAP");
				return;
			}
			if (CurrencyName != null)
			{
				CurrencyName.text = Currency.ToString();
			}
			if (AddButton != null)
			{
				AddButton.onClick.AddListener(delegate
				{
					if (InputField != null)
					{
						// Text that fails to parse leaves amount at 0, which the next check
						// ignores.
						int.TryParse(InputField.text, out int amount);
						if (amount != 0)
						{
							if (amount > 0)
							{
								MoneyController.Earn(Currency, amount);
							}
							else
							{
								MoneyController.Pay(Currency, -amount).Catch(delegate(Exception e)
								{
									ShellLog.LogError(e);
								});
							}
						}
					}
				});
			}
		}
	}
}
