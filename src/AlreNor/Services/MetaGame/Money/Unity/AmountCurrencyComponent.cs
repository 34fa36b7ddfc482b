/*
 * Styles a currency display made of an optional amount label, name label and logo image. Init
 * looks up the CurrencySetting for Currency, shows or hides the name and sets the logo sprite. It
 * colours each element with CustomColor when that element's flag is set, and otherwise with the
 * setting's BaseColor. Any element left unassigned is skipped.
 */
using AlreNor.Services.MetaGame.Shop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace AlreNor.Services.MetaGame.Money.Unity
{
	public class AmountCurrencyComponent : MonoBehaviour
	{
		public bool ShowName;

		public Color CustomColor;

		public bool AmountUseCustomColor;

		public Text CurrencyAmount;

		public bool NameUseCustomColor;

		public Text CurrencyName;

		public bool LogoUseCustomColor;

		public Image CurrencyLogo;

		public CURRENCY Currency;

		public List<CurrencySetting> CurrencySettings = new List<CurrencySetting>();

		private void Start()
		{
			Init();
		}

		/// <summary>
		/// Public so it can be re-run after Currency changes. When no setting matches, the sprite
		/// and the non-custom colours stay as they were.
		/// </summary>
		public void Init()
		{
			if (ShowName && CurrencyName != null)
			{
				CurrencyName.gameObject.SetActive(true);
			}
			else if (CurrencyName != null)
			{
				CurrencyName.gameObject.SetActive(false);
			}
			CurrencySetting currencySetting = GetCurrencySetting(Currency);
			if (CurrencyLogo != null && currencySetting != null)
			{
				CurrencyLogo.sprite = currencySetting.Logo;
			}
			if (CurrencyAmount != null)
			{
				if (AmountUseCustomColor)
				{
					CurrencyAmount.color = CustomColor;
				}
				else if (currencySetting != null)
				{
					CurrencyAmount.color = currencySetting.BaseColor;
				}
			}
			if (CurrencyName != null)
			{
				if (NameUseCustomColor)
				{
					CurrencyName.color = CustomColor;
				}
				else if (currencySetting != null)
				{
					CurrencyName.color = currencySetting.BaseColor;
				}
			}
			if (CurrencyLogo != null)
			{
				if (LogoUseCustomColor)
				{
					CurrencyLogo.color = CustomColor;
				}
				else if (currencySetting != null)
				{
					CurrencyLogo.color = currencySetting.BaseColor;
				}
			}
		}

		/// <summary>
		/// Returns the first match in list order, so a later duplicate entry for a currency is
		/// ignored. Returns null when none matches.
		/// </summary>
		private CurrencySetting GetCurrencySetting(CURRENCY currency)
		{
			foreach (CurrencySetting currencySetting in CurrencySettings)
			{
				if (currencySetting.Currency == currency)
				{
					return currencySetting;
				}
			}
			return null;
		}

		public CurrencySetting GetActiveSettings()
		{
			foreach (CurrencySetting currencySetting in CurrencySettings)
			{
				if (currencySetting.Currency == Currency)
				{
					return currencySetting;
				}
			}
			return null;
		}
	}
}
