/*
 * Inspector-editable pairing of a currency with the colour and logo used to display it.
 */
using AlreNor.Services.MetaGame.Shop;
using System;
using UnityEngine;
namespace AlreNor.Services.MetaGame.Money.Unity
{
	[Serializable]
	public class CurrencySetting
	{
		public CURRENCY Currency;

		public Color BaseColor;

		public Sprite Logo;
	}
}
