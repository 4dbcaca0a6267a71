using CrossSelling;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using LanvoRix.Ads;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_game_s_start_connects_the_services_registers_the_install_pulls_and_loads_the_other_games()
        {
            GameScene.Start();
            Assert.NotNull(ServiceLocator.Find<IScheduler>());
            Assert.IsType<CIGGameInterface>(ServiceLocator.Find<IGameInterface>());
            Ads.AdScene.Until(() => CIGQuanoTroServices.Instance.Playernames.IsInstallRegistered && CIGWebService.Instance.GameSettings != null
                && ServiceLocator.Find<CrossSellManager>() != null && ServiceLocator.Find<CrossSellManager>().Items.Count > 0);

            Assert.True(CIGQuanoTroServices.Instance.Playernames.IsInstallRegistered);
            Assert.NotNull(CIGWebService.Instance.GameSettings);
            Assert.NotEmpty(ServiceLocator.Find<CrossSellManager>().Items);
            Assert.IsType<HUDState>(Object.FindObjectOfType<StateMachine>().CurrentState);
            Assert.NotNull(Object.FindObjectOfType<CityIsland>().grid);
            Assert.True(Singleton<DefaultVideoManager>.IsAvailable && Singleton<DefaultBannerManager>.IsAvailable);
            Assert.Equal(UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound, UnityEngine.iOS.NotificationServices.enabledNotificationTypes);
        }
    }
}
