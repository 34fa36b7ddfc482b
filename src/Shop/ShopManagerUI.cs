namespace Shop {
	public abstract partial class ShopManager<TCell, TSkin> {
		/// <summary>
		/// Refreshes every built cell (skins of type None have none), the unlocked count and the
		/// selected skin's description.
		/// </summary>
		public void UpdateShopUI() {
			foreach (var skin in skins) {
				if (skin.cell != null) skin.cell.UpdateUI();
			}
			_nbUnlocked = 0;
			if (nbUnlockedText != null) nbUnlockedText.text = nbUnlocked + " / " + skins.Count;
			if (descriptionText != null) descriptionText.text = selected.GetDescription();
		}
	}
}
