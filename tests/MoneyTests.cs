// Wallets moved locally at once and then set from the game server's transaction (PREMIUM is this file's
// currency: the server keeps balances for the whole run), and Transaction parsing.
using AlreNor.Libs.JSON;
using AlreNor.Services.MetaGame.Money;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using Xunit;

public class MoneyTests : EngineTest
{
	[Fact]
	public void Earn_and_pay_move_the_wallet_and_the_server_transaction_sets_its_balance()
	{
		Assert.Equal(50, Await(MoneyController.Earn(CURRENCY.PREMIUM, 50)).Amount);
		EngineHost.RunUntilRequestsDone(5f);
		int balance = Await(MoneyController.GetWallet(CURRENCY.PREMIUM)).Amount;
		Assert.True(balance >= 50);

		Assert.Equal(balance - 20, Await(MoneyController.Pay(CURRENCY.PREMIUM, 20, TransactionSource.SHOP)).Amount);
		MoneyController.SetWalletBalance(CURRENCY.PREMIUM, 0);
		EngineHost.RunUntilRequestsDone(5f);
		var wallets = Await(MoneyController.GetWallets());
		Assert.Equal(balance - 20, wallets[CURRENCY.PREMIUM].Amount);
		Assert.Equal(new[] { CURRENCY.COINS, CURRENCY.PREMIUM, CURRENCY.SOFT }, wallets.Keys);
	}

	[Fact]
	public void Transaction_reads_the_balance_of_its_currency_and_the_move()
	{
		var premium = new Transaction((JSONObject)JSONNode.Parse("{\"premium_currency\":7,\"coins_transaction\":{\"amount\":3,\"source\":1,\"date\":9}}"));
		Assert.Equal((CURRENCY.PREMIUM, 7, 3, TransactionSource.SHOP, new System.DateTime(1970, 1, 1, 0, 0, 9)), (premium.Currency, premium.Balance, premium.Amount, premium.TransactionSource, premium.Date));
		Assert.Equal(3, new Transaction(premium.ToJSON()).Amount);  // read back as written
		var coins = new Transaction((JSONObject)JSONNode.Parse("{\"coins\":0,\"soft_currency\":4}"));
		Assert.Equal((CURRENCY.COINS, 0, 0), (coins.Currency, coins.Balance, coins.Amount));  // a zero balance still names it
		var soft = new Transaction((JSONObject)JSONNode.Parse("{\"soft_currency\":4}"));
		Assert.Equal((CURRENCY.SOFT, 4), (soft.Currency, soft.Balance));
	}
}
