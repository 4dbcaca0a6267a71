using System;
using LanvoRix.Ads;
using Xunit;

namespace Game.Tests.Framework
{
    public class VideoRewardsTests
    {
        [Fact]
        public void Two_videos_an_hour_five_minutes_apart_and_the_counts_survive_a_restart()
        {
            GameScene.Start();
            VideoRewards2Manager rewards = VideoRewards2Manager.Instance;

            rewards.Initialise(TimeSpan.FromHours(1), 2, TimeSpan.FromMinutes(5));
            Assert.True(rewards.CanGetVideoRewardNow());
            rewards.OnVideoWatched();
            DateTime now = DateTime.UtcNow;
            Assert.False(rewards.CanGetVideoRewardAtTime(now.AddMinutes(4)));
            Assert.True(rewards.CanGetVideoRewardAtTime(now.AddMinutes(6)));
            rewards.OnVideoWatched();

            GameScene.Restart();
            rewards = VideoRewards2Manager.Instance;
            rewards.Initialise(TimeSpan.FromHours(1), 2, TimeSpan.FromMinutes(5));
            Assert.Equal(2, rewards.VideosRewardsThisTimespan);
            Assert.False(rewards.CanGetVideoRewardAtTime(now.AddMinutes(30)));
            Assert.True(rewards.CanGetVideoRewardAtTime(now.AddMinutes(61)));
        }
    }
}
