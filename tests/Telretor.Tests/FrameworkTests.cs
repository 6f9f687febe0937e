using System.Collections.Generic;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    public class PooledNode : Node, IPoolable
    {
        public override int GetPoolStartElementsCount() => 2;
    }

    /// <summary>
    /// The framework's rules, each on a fresh stand-in engine with storage in memory.
    /// </summary>
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            Engine.Fresh();
        }

        [Fact]
        public void StorageReadsOnlyOneAsTrueAndCountsFromZero()
        {
            StorageManager.SetInt("flag", 2);
            Assert.False(StorageManager.GetBool("flag", true));
            StorageManager.SetBool("flag", true);
            Assert.True(StorageManager.GetBool("flag"));

            StorageManager.IncreaseInt("count", 3);
            StorageManager.DecreaseInt("count");
            Assert.Equal(2, StorageManager.GetInt("count"));
        }

        [Fact]
        public void DailyRewardStepsAdvanceOnlyAfterTheirTimeAndWrapIntoTheNextCircle()
        {
            Platform.Settings.Initialize();
            RewardsManager.Initialize();
            Events.OnApplicationUpdated();
            Assert.Equal(RewardsManager.State.Available, RewardsManager.GetState());
            Assert.Equal(0, RewardsManager.GetCurrentIndex());

            RewardsManager.ReceiveReward();
            Events.OnApplicationUpdated();
            Assert.Equal(RewardsManager.State.Waiting, RewardsManager.GetState());
            Assert.Throws<System.Exception>(() => RewardsManager.ReceiveReward());

            var steps = RewardsManager.GetRewardsData().stepValues.Length;
            for (int step = 1; step <= steps; step++)
            {
                RewardsManager.SetNextRewardTime(Times.NowSeconds() - RewardsManager.GetRewardsData().timeBetweenSteps);
                Events.OnApplicationUpdated();
                Assert.Equal(RewardsManager.State.Available, RewardsManager.GetState());
                RewardsManager.ReceiveReward();
            }

            Assert.Equal(0, RewardsManager.GetCurrentIndex());
            Assert.Equal(1, RewardsManager.GetCurrentCircle());
        }

        [Fact]
        public void PoolHandsOutWaitingCopiesTakesThemBackAndGrows()
        {
            var reference = new GameObject("reference").AddComponent<PooledNode>();
            var pool = new Pool(reference);
            Assert.Equal(2, pool.GetElements().Count);
            EngineLoop.RunFrame();
            Assert.All(pool.GetElements(), element => Assert.False(element.gameObject.activeSelf));

            var first = pool.Create();
            var second = pool.Create();
            var third = pool.Create();
            Assert.Equal(3, pool.GetElements().Count);
            Assert.True(first.gameObject.activeSelf && first.isCreated);

            first.Destroy();
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(new[] { second, third }, pool.GetActiveElements());
            Assert.Same(first, pool.Create());

            pool.Clear();
            Assert.Empty(pool.GetActiveElements());
            pool.Create();
            Assert.Equal(3, pool.GetElements().Count);
        }

        [Fact]
        public void RewardedAdReportsShownThenSucceedThenHidden()
        {
            Platform.Settings.Initialize();
            Ad.Initialize();
            System.Action<System.Action> now = action => action();
            Events.LoadingShowed += now;
            Events.LoadingHidden += now;

            var results = new List<Ad.Result>();
            Ad.Show(Ad.Type.Incentivized, result => results.Add(result));
            EngineLoop.Run(1);

            Events.LoadingShowed -= now;
            Events.LoadingHidden -= now;
            Assert.Equal(new[] { Ad.Result.Showed, Ad.Result.Succeed, Ad.Result.Hidden }, results);
        }
    }
}
