using System.Linq;
using LanvoRix;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests.Popups
{
    public class ShopPopupTests
    {
        static CityIsland Island
        {
            get { return GameObject.Find("/Island").GetComponent<CityIsland>(); }
        }

        [Fact]
        public void The_buy_building_popup_shows_the_building_and_Build_starts_placing_it()
        {
            GameScene.Start();
            GameScene.Frames(1);
            BuyBuildingPopupState.BuildingToBuy = Island.tilePrefabs.First(p => p.name == "Park").GetComponent<CIGBuilding>();
            PopupScene.Manager.OpenPopup<BuyBuildingPopupState>();
            BuyBuildingPopupView view = PopupScene.View<BuyBuildingPopupView>();
            Assert.Equal(("Park", "Makes the citizens around it happier."), (view.TitleLabel.text, view.InfoLabel.text));

            view.OnBuildClicked();
            Assert.False(PopupScene.Manager.IsOpen);
            Assert.True(Island.builder.isBuilding);
            Assert.Equal("Park", Island.builder.currentTile.name);
        }

        [Fact]
        public void An_expansion_is_bought_with_the_currency_chosen_or_the_popup_closes_without_it()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGExpansions expansions = Island.GetComponent<CIGExpansions>();
            BuyExpansionPopupState popup = PopupScene.Manager.OpenPopup<BuyExpansionPopupState>();
            popup.Block = expansions.BlockAt(new GridIndex(25, 5));
            BuyExpansionPopupView view = PopupScene.View<BuyExpansionPopupView>();
            Assert.Equal(("Buy for 1 diamonds", "Buy for 5,000 cash"), (view.GoldLabel.text, view.CashLabel.text));

            view.OnBuyWithCashClicked();
            Assert.False(popup.Block.Unlocked);
            Assert.False(PopupScene.Manager.Top is BuyExpansionPopupState);

            PopupScene.Manager.CloseRecursive(true);
            popup = PopupScene.Manager.OpenPopup<BuyExpansionPopupState>();
            popup.Block = expansions.BlockAt(new GridIndex(25, 5));
            view.OnBuyWithGoldClicked();
            Assert.True(expansions.IsUnlocked(new GridIndex(25, 5)));
            Assert.Equal(9m, CIGGameState.Instance.GetValue("Gold", 0m));
            Assert.Equal(1, Island.GetComponent<CIGAchievementManager>().Expansions.Value);
            Assert.Contains("event MinGold/Expansion/#1/1", GoogleAnalytics.sent);
        }

        [Fact]
        public void The_exchange_office_popup_locks_the_deals_after_an_inactive_one_and_a_deal_exchanges()
        {
            GameScene.Start();
            GameScene.Frames(1);
            CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1000m));
            Island.StartBuilding(Island.tilePrefabs.First(p => p.name == "ExchangeOffice"));
            CIGCurrencyExchangeOffice office = Island.builder.currentTile.GetComponent<CIGCurrencyExchangeOffice>();
            PopupScene.View<HUDConfirmView>().OnOKButtonClicked();
            Island.StartSpeedup(60);
            GameScene.Frames(1);

            PopupScene.Manager.OpenPopup<CurrencyExchangeOfficePopupState>().LoadDeals(office.deals);
            GameScene.Frames(1);
            ExchangeButton[] buttons = PopupScene.View<CurrencyExchangeOfficePopupView>().GetComponentsInChildren<ExchangeButton>();
            Assert.Equal(2, buttons.Length);
            Assert.Equal((true, false), (buttons[0].button.isEnabled, buttons[1].button.isEnabled));

            buttons[1].OnClick();
            Assert.Equal(10m, CIGGameState.Instance.GetValue("Gold", 0m));
            buttons[0].OnClick();
            Assert.Equal((9m, 15500m), (CIGGameState.Instance.GetValue("Gold", 0m), CIGGameState.Instance.GetValue("Cash", 0m)));
            Assert.False(PopupScene.Manager.IsOpen);
        }

        [Fact]
        public void Lacking_currency_offers_the_store_packs_whose_purchase_ends_unpaid()
        {
            GameScene.Start();
            GameScene.Frames(1);
            Assert.False(CIGGameState.Instance.SpendCurrencies(new Currencies("Cash", 5000m), true, null));
            Assert.IsType<MoreCashGoldPopupState>(PopupScene.Manager.Top);
            MoreCashGoldPopupView view = MoreCashGoldPopupView.Instance;
            Assert.Equal("More cash", view.TitleLabel.text);
            Assert.Equal(2, view.Grid.GetComponentsInChildren<BuyMoreCurrencyButton>().Length);

            view.OnGoToBankClicked();
            Assert.Equal(3, view.Grid.transform.childCount);
            view.OnBuyClicked();
            GameScene.Frames(2);
            Assert.Equal(new[] { "isocity.cash.small" }, StoreBilling.requested);
            Assert.Equal(1000m, CIGGameState.Instance.GetValue("Cash", 0m));

            StoreBilling.AnswerPaidForTests(true);
            view.Grid.GetComponentsInChildren<BuyMoreCurrencyButton>().Last().OnClick();
            GameScene.Frames(2);
            StoreBilling.AnswerPaidForTests(false);
            Assert.Equal(20m, CIGGameState.Instance.GetValue("Gold", 0m));
            view.OnCloseClicked();
            Assert.False(PopupScene.Manager.IsOpen);
        }
    }
}
