/*
 * Builds the shop entries from the store's product list and remote item data, starts purchases and
 * rewarded videos, and applies their results. Start pairs each serialized ShopItem with a remote
 * item id by position. It then gives each matching product's item its index in the store array,
 * which the click handler uses to find the product again. Open subscribes to the plugin manager's
 * video, purchase, restore and pause events, and Close removes the same handlers. Coin rewards go
 * through the shared SystemPopup, which credits the player when OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Purchasing = UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

namespace QuavaRa.UI
{
	public class Shop : Window
	{
		#region Variables

		[SerializeField]
		private CoinsFrame _coinsFrame;
		[SerializeField]
		private RewardedVideoButton _freeCoinsButton;

		[SerializeField]
		private List<ShopItem> _items;

		[SerializeField]
		private int _maxTitleLength;
		[SerializeField]
		private int _overflowFontSize;

		/// <summary>
		/// Keyed by product id. It links store products and purchase results back to their
		/// on-screen item.
		/// </summary>
		private Dictionary<string, ShopItem> _categorizedItems;

		/// <summary>
		/// Raised on Close so other views can refresh the coin count after shopping.
		/// </summary>
		public Action OnUpdateCoinsValue;
		#endregion
		#region Unity methods
		protected override void Start()
		{
			base.Start();

			_categorizedItems = new Dictionary<string, ShopItem>();
			// Pairs by position: _items must follow the order of InAppItems and be no longer than
			// it. A repeated id makes Add throw.
			for (int i = 0; i < _items.Count; ++i)
			{
				_categorizedItems.Add(PluginsManager.Instance.InAppItems[i].Id, _items[i]);
			}

			if (PluginsManager.Instance.StoreController != null && 
				PluginsManager.Instance.StoreController.products != null)
			{
				for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
				{
					Purchasing.Product product = PluginsManager.Instance.StoreController.products.all[i];
					if (_categorizedItems.ContainsKey(product.definition.id))
					{
						ShopItem item = _categorizedItems[product.definition.id];
						item.Index = i;

						bool isPurchased = GameManager.Instance.IsItemPurchased(product.definition.id);
						// Owned items are filled in even when the store reports them unavailable,
						// so a bought non-consumable still reads as purchased.
						if (isPurchased || product.availableToPurchase)
						{
							int value = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Value;
							Purchasing.ProductType type = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Type;
							// Consumables show their coin value. Other products show the store
							// title without the " (app name)" suffix, upper-cased: "Gem Pack
							// (Game)" becomes "GEM PACK" when the app is named Game.
							string title = type == Purchasing.ProductType.Consumable ? 
								value.ToString() : product.metadata.localizedTitle.Replace(string.Format(" ({0})", Application.productName), string.Empty).ToUpper();

							if (title.Length > _maxTitleLength)
								item.FontSize = _overflowFontSize;

							item.TitleText = title;
							item.PriceText = isPurchased ? ScriptLocalization.Purchased : product.metadata.localizedPriceString;
							item.Disabled = isPurchased;
						}
						else
						{
							item.TitleText = "?";
							item.PriceText = "?";
							item.Disabled = true;
						}

						// The lambda captures the item, so the click reports whatever Index holds
						// at click time.
						item.Button.onClick.AddListener(() => OnStoreItemClicked(item.Index));
					}
				}
			}
		}
		#endregion

		#region Window methods
		public override void Open()
		{
			base.Open();

			// Rewarded buttons
			if (PluginsManager.Instance.RewardedVideoCooldown != default(int))
			{
				_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
				_freeCoinsButton.Interactable = false;
			}
			else if (PluginsManager.Instance.RewardedVideoAvailable)
			{
				_freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
				_freeCoinsButton.Interactable = true;
			}
			else
			{
				_freeCoinsButton.Text = ScriptLocalization.NotAvailable;
				_freeCoinsButton.Interactable = false;
			}

			// Subscribtions
			PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
			PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;
			PluginsManager.Instance.OnPurchaseInAppCompleted += OnPurchaseCompleted;
			PluginsManager.Instance.OnPurchaseInAppFailed += OnPurchaseFailed;
			PluginsManager.Instance.OnPurchasesRestored += OnPurchasesRestored;
			PluginsManager.Instance.OnGamePause += OnPause;

			_coinsFrame.UpdateValue();
		}

		public override void Close()
		{
			base.Close();

			// Unsubscribe
			PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
			PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;
			PluginsManager.Instance.OnPurchaseInAppCompleted -= OnPurchaseCompleted;
			PluginsManager.Instance.OnPurchaseInAppFailed -= OnPurchaseFailed;
			PluginsManager.Instance.OnPurchasesRestored -= OnPurchasesRestored;
			PluginsManager.Instance.OnGamePause -= OnPause;

			if (OnUpdateCoinsValue != null)
				OnUpdateCoinsValue();
		}
		#endregion

		#region Callbacks
		public void OnBackButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			UIManager.Instance.CloseActiveWindow();
		}

		/// <summary>
		/// index is the product's position in the store array, set in Start. The analytics action
		/// uses the last dot-separated part of the id: "a.b.pack1" gives ClickAbbr + "-pack1".
		/// </summary>
		public void OnStoreItemClicked(int index)
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			Purchasing.Product product = PluginsManager.Instance.StoreController.products.all[index];
			PluginsManager.Instance.PurchaseItem(product);

			string title = product.definition.id.Split('.').Last();
			title = string.Format("{0}-{1}", Constants.ClickAbbr, title);
			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = Constants.Category.Shop,
				Action = title
			});
		}

		public void OnRewardedVideoButtonClicked()
		{
			AudioManager.Instance.PlaySfx("GoldenButtonClicked");
			PluginsManager.Instance.ShowRewardedVideo();

			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = Constants.Category.Shop,
				Action = "GetCoins"
			});
		}

		public void OnRestorePurchasesButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			PluginsManager.Instance.RestorePurchases();

			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = Constants.Category.Shop,
				Action = "Restore"
			});
		}

		/// <summary>
		/// SystemPopup's OK handler adds the coins before it calls OnOkClicked, so the coin frame
		/// refresh below already sees the new total. Only then does the cooldown start and the
		/// button switch to its timer.
		/// </summary>
		public void OnRewardedVideoCompleted()
		{
			SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
			popup.TitleText = ScriptLocalization.CoinsReceived;
			popup.BodyActive = false;
			popup.Type = SystemPopupType.CoinsReceived;
			popup.OkTitle = ScriptLocalization.Ok;
			popup.CancelActive = false;
			popup.CoinsActive = true;
			popup.CoinsAmount = PluginsManager.Instance.RemoteData.WatchVideoReward;
			popup.OnOkClicked = () => 
			{
				_coinsFrame.UpdateValue();

				PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);

				_freeCoinsButton.Interactable = false;
				_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);

				PluginsManager.Instance.LogEvent(new AnalyticsEvent
				{
					Category = Constants.Category.Shop,
					Action = "ReceivedCoins",
					Value = PluginsManager.Instance.RemoteData.WatchVideoReward
				});
			}; 

			UIManager.Instance.OpenWindow(popup);
		}

		/// <summary>
		/// Re-enables the button with the reward text, then hides the button altogether when no
		/// video is ready.
		/// </summary>
		public void OnRewardedVideoTimerExpired()
		{
			_freeCoinsButton.StopTimer();

			_freeCoinsButton.Interactable = true;
			_freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
			_freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
		}

		/// <summary>
		/// Consumables credit remoteData.Value coins through the popup once OK is pressed. Other
		/// types read Value as a NonConsumableType and apply it at once. The purchase is logged
		/// either way, and the event value is set only for consumables.
		/// </summary>
		public void OnPurchaseCompleted(Purchasing.Product product)
		{
			InAppData remoteData = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
			if (remoteData.Type == Purchasing.ProductType.Consumable)
			{
				SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
				popup.TitleText = ScriptLocalization.CoinsReceived;
				popup.BodyActive = false;
				popup.Type = SystemPopupType.CoinsReceived;
				popup.OkTitle = ScriptLocalization.Ok;
				popup.CancelActive = false;
				popup.CoinsActive = true;
				popup.CoinsAmount = remoteData.Value;
				popup.OnOkClicked = () => { _coinsFrame.UpdateValue(); };

				UIManager.Instance.OpenWindow(popup);
			}
			else
			{
				InAppData.NonConsumableType nonConsumableType = (InAppData.NonConsumableType)remoteData.Value;
				ProcessNonConsumablePurchase(product.definition.id, nonConsumableType);
			}

			PluginsManager.Instance.LogInApp(new AnalyticsInApp
			{
				TransactionId = product.transactionID,
				Name = product.metadata.localizedTitle,
				SKU = product.definition.id,
				Category = product.definition.type.ToString(),
				Revenue = (double)product.metadata.localizedPrice,
				Currency = product.metadata.isoCurrencyCode,
				Quantity = 1
			});

			string title = product.definition.id.Split('.').Last();
			title = string.Format("{0}-{1}", Constants.InAppPurchaseAbbr, title);
			PluginsManager.Instance.LogEvent(new AnalyticsEvent
			{
				Category = Constants.Category.Shop,
				Action = title,
				Value = remoteData.Type == Purchasing.ProductType.Consumable ? remoteData.Value : (long?)null
			});
		}

		public void OnPurchaseFailed(Purchasing.Product product, Purchasing.PurchaseFailureReason reason)
		{
		}

		/// <summary>
		/// On success, every non-consumable with a receipt is applied again. Each such id must be
		/// in both the remote data and the item map, or the lookup throws.
		/// </summary>
		public void OnPurchasesRestored(bool success)
		{
			if (success)
			{
				for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
				{
					Purchasing.Product product = PluginsManager.Instance.StoreController.products.all[i];
					if (product.definition.type == Purchasing.ProductType.NonConsumable && product.hasReceipt)
					{
						InAppData remoteData = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
						InAppData.NonConsumableType nonConsumableType = (InAppData.NonConsumableType)remoteData.Value;

						ProcessNonConsumablePurchase(product.definition.id, nonConsumableType);
					}
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Safe to repeat for one id: the purchase is recorded once, the item is marked bought, and
		/// unlocking skips characters already unlocked.
		/// </summary>
		private void ProcessNonConsumablePurchase(string id, InAppData.NonConsumableType type)
		{
			if (!GameManager.Instance.IsItemPurchased(id))
			{
				GameManager.Instance.AddPurchasedItem(id);
			}

			ShopItem item = _categorizedItems[id];
			item.PriceText = ScriptLocalization.Purchased;
			item.Disabled = true;

			switch (type)
			{
				case InAppData.NonConsumableType.UnlockAllCharacters:

					// Treats character indices as 0 to n - 1, where n is the number of Character
					// names.
					int charactersCount = Enum.GetNames(typeof(Character)).Length;
					for (int i = 0; i < charactersCount; ++i)
					{
						if (!GameManager.Instance.IsCharacterUnlocked(i))
						{
							GameManager.Instance.UnlockCharacter(i);
						}
					}

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Acts only while a cooldown runs. Pausing stops the button timer, and resuming restarts
		/// it from the manager's current cooldown.
		/// </summary>
		private void OnPause(bool pause)
		{
			if (PluginsManager.Instance.RewardedVideoCooldown != default(int))
			{
				if (pause)
					_freeCoinsButton.StopTimer();
				else
					_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
			}
		}
		#endregion
	}
}
