/*
 * Holds one currency transaction as read from or written to JSON: a balance under a
 * currency-specific key, plus the transaction details under "coins_transaction". Init and ToJSON
 * map the same layout in opposite directions.
 */
using AlreNor.Libs.JSON;
using AlreNor.Services.MetaGame.Shop;
using System;
namespace AlreNor.Services.MetaGame.Money
{
	public class Transaction : JSONBasedClass
	{
		public CURRENCY Currency
		{
			get;
			private set;
		}

		public int Balance
		{
			get;
			private set;
		}

		public int Amount
		{
			get;
			private set;
		}

		public TransactionSource TransactionSource
		{
			get;
			private set;
		}

		public DateTime Date
		{
			get;
			private set;
		}

		public Transaction()
		{
		}

		public Transaction(JSONObject json)
		{
			this.Init(json);
		}

		public Transaction(CURRENCY currency, int amount, TransactionSource transactionSource)
		{
			Currency = currency;
			Amount = amount;
			TransactionSource = transactionSource;
			Date = DateTime.Now;
		}

		public override void Init(JSONObject json)
		{
			// Keys are tested in this order, and the first that tests true sets Balance and
			// Currency. If none does, both keep their defaults.
			if (json["coins"])
			{
				Balance = json["coins"].AsInt;
				Currency = CURRENCY.COINS;
			}
			else if (json["premium_currency"])
			{
				Balance = json["premium_currency"].AsInt;
				Currency = CURRENCY.PREMIUM;
			}
			else if (json["soft_currency"])
			{
				Balance = json["soft_currency"].AsInt;
				Currency = CURRENCY.SOFT;
			}
			JSONObject transactionJson = json["coins_transaction"].AsObject;
			Amount = transactionJson["amount"].AsInt;
			TransactionSource = (TransactionSource)transactionJson["source"].AsInt;
			// Dates are whole seconds since 1970-01-01, so 86400 gives 1970-01-02.
			Date = new DateTime(1970, 1, 1).AddSeconds(transactionJson["date"].AsInt);
		}

		public override JSONObject ToJSON()
		{
			JSONObject json = new JSONObject
			{
				{
					"coins_transaction",
					new JSONObject
					{
						{
							"amount",
							Amount
						},
						{
							"source",
							(int)TransactionSource
						},
						{
							"date",
							(int)Date.Subtract(new DateTime(1970, 1, 1)).TotalSeconds
						}
					}
				}
			};
			// Only one balance key is written, chosen by Currency. A currency outside these three
			// gets no balance key.
			if (Currency == CURRENCY.COINS)
			{
				json["coins"] = Balance;
			}
			if (Currency == CURRENCY.PREMIUM)
			{
				json["premium_currency"] = Balance;
			}
			if (Currency == CURRENCY.SOFT)
			{
				json["soft_currency"] = Balance;
			}
			return json;
		}
	}
}
