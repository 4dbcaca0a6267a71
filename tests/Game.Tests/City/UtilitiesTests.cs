using System;
using System.Collections.Generic;
using LanvoRix;
using UnityEngine;
using Xunit;

namespace Game.Tests.City
{
    public class UtilitiesTests
    {
        [Fact]
        public void Currencies_read_in_the_player_s_language_and_XP_can_be_left_out()
        {
            GameScene.Start();
            Currencies price = new Currencies("Cash", 1500.4m) + new Currencies("Gold", 0.3m) + new Currencies("XP", 20m);
            Assert.Equal("1,500 cash, 20 experience", price.LocalizedString());
            Assert.Equal("0", new Currencies("Gold", 0.2m).LocalizedString());
            Currencies spendable = price.WithoutXPCurrency();
            Assert.Equal((1500.4m, 0m), (spendable.GetValue("Cash"), spendable.GetValue("XP")));
            Assert.True(CIGUtilities.HasCash(price));
            Assert.False(CIGUtilities.HasGold(price));
        }

        [Fact]
        public void Buildings_sort_by_unlock_level_then_dearest_gold_first_then_name_and_sprites_keep_their_shape()
        {
            GameScene.Start();
            List<CIGBuilding> buildings = new List<CIGBuilding>();
            foreach (string name in new[] { "TradingCenter", "ExchangeOffice", "Park", "House" })
            {
                buildings.Add(CityScene.Prefab(name).GetComponent<CIGBuilding>());
            }
            buildings[1].unlockLevel = 5;
            buildings.Sort(CIGUtilities.SortByUnlockASC);
            Assert.Equal(new[] { "House", "Park", "TradingCenter", "ExchangeOffice" }, buildings.ConvertAll(b => b.name));

            Sprite wide = Sprite.Create(new Texture2D(400, 100), new Rect(0, 0, 400, 100), Vector2.zero, 100f);
            Assert.Equal(new Rect(10, 20, 200, 50), CIGUtilities.ScaleSprite(new Rect(10, 20, 200, 200), wide));
        }

        [Fact]
        public void The_speedup_cash_factor_follows_the_server_s_succf_property()
        {
            GameScene.Start();
            CIGVariables variables = CIGVariables.Instance;
            Assert.Equal(1f, variables.FactorForSpeedupCostCash());
            foreach ((string succf, float factor) in new[] { ("50%", 0.5f), ("150%", 1.5f), ("90%", 1f) })
            {
                string body = "{\"apiProperties\":{\"succf\":\"" + succf + "\"}}";
                GameScene.Serve("/webservice/settings?game=isocity", body);
                bool pulled = false;
                CIGWebService.Instance.PullRequestCompleted += () => pulled = true;
                CIGWebService.Instance.ForcePullRequest();
                for (int i = 0; i < 2000 && !pulled; i++)
                {
                    GameScene.Frames(1);
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Equal(factor, variables.FactorForSpeedupCostCash());
            }
        }
    }
}
