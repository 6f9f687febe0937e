using System.Collections.Generic;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Platform;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    /// <summary>
    /// A poolable node whose start count of 2 is what the pool test expects to find as soon as the
    /// pool is built.
    /// </summary>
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
            // A stored 2 must read as false even though the default asked for is true: the stored
            // value wins over the default, and 2 does not count as true.
            StorageManager.SetInt("flag", 2);
            Assert.False(StorageManager.GetBool("flag", true));
            StorageManager.SetBool("flag", true);
            Assert.True(StorageManager.GetBool("flag"));

            // An absent key counts from 0: +3 and then one decrease with the default step give the
            // 2 asserted below.
            StorageManager.IncreaseInt("count", 3);
            StorageManager.DecreaseInt("count");
            Assert.Equal(2, StorageManager.GetInt("count"));
        }

        [Fact]
        public void DailyRewardStepsAdvanceOnlyAfterTheirTimeAndWrapIntoTheNextCircle()
        {
            Platform.Settings.Initialize();
            RewardsManager.Initialize();
            // The tests read the reward state only after this event, so each change of time below
            // is followed by it.
            Events.OnApplicationUpdated();
            // The first step comes after the first launch's delay of a minute.
            Assert.Equal(RewardsManager.State.Waiting, RewardsManager.GetState());
            // The range 59 to 60 allows for the clock ticking between Initialize and this read.
            Assert.InRange(RewardsManager.GetNextStepTime() - Times.NowSeconds(), 59, 60);

            // This sets the next reward time one whole step into the past, so the next update
            // finds the step due.
            Engine.RewardStepTimePassed();
            Events.OnApplicationUpdated();
            Assert.Equal(RewardsManager.State.Available, RewardsManager.GetState());
            Assert.Equal(0, RewardsManager.GetCurrentIndex());
            Assert.Equal(250, RewardsManager.GetCurrentStepValue().stepRewardCurrency);

            RewardsManager.ReceiveReward();
            Events.OnApplicationUpdated();
            Assert.Equal(RewardsManager.State.Waiting, RewardsManager.GetState());
            // Assert.Throws matches exactly System.Exception, so a second claim while waiting must
            // throw that type and not a subclass.
            Assert.Throws<System.Exception>(() => RewardsManager.ReceiveReward());

            // With the claim above, this makes steps + 1 claims, one more than a circle holds. The
            // last claim is therefore step 0 of the next circle, which the asserts below read
            // back.
            var steps = RewardsManager.GetRewardsData().stepValues.Length;
            for (int step = 1; step <= steps; step++)
            {
                Engine.RewardStepTimePassed();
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
            // Building the pool makes the reference's start count of copies at once, 2 here.
            var pool = new Pool(reference);
            Assert.Equal(2, pool.GetElements().Count);
            EngineLoop.RunFrame();
            Assert.All(pool.GetElements(), element => Assert.False(element.gameObject.activeSelf));

            var first = pool.Create();
            var second = pool.Create();
            // With both copies already handed out, the third Create makes the pool grow by one, to
            // 3 elements.
            var third = pool.Create();
            Assert.Equal(3, pool.GetElements().Count);
            Assert.True(first.gameObject.activeSelf && first.isCreated);

            // Destroy hands the element back. It is switched off, drops out of the active list,
            // and is the next one Create gives out.
            first.Destroy();
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(new[] { second, third }, pool.GetActiveElements());
            Assert.Same(first, pool.Create());

            // Clear takes back every active element but keeps it, so the next Create reuses one
            // and the count stays at 3.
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
            // Subscribed to both loading events, this calls the continuation it is given at once,
            // so the ad flow goes on without a loading screen.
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

        /// <summary>
        /// Gives the test a way to set contentOffset, the distance a press moves the button's
        /// content.
        /// </summary>
        public class OffsetButton : Button
        {
            public void SetOffset(Vector3 offset) => contentOffset = offset;
        }

        [Fact]
        public void AButtonGoesBackToItsEnabledSpriteAndMovesItsContentOnceAPress()
        {
            var button = new GameObject("button", typeof(UnityEngine.UI.Image)).AddComponent<OffsetButton>();
            var image = button.GetComponent<UnityEngine.UI.Image>();
            var content = new GameObject("content").transform;
            content.SetParent(button.transform, false);
            button.SetOffset(new Vector3(0, -10, 0));
            // The sprites are distinct objects, so Assert.Same can tell which one the image shows.
            var enabled = new Sprite();
            button.buttonSprites.onPointerDown = new Sprite();
            button.buttonSprites.onDisabled = new Sprite();
            button.SetSprite(enabled);

            // Interactions go off while the button is held, so its release is skipped.
            button.OnPointerDown(null);
            button.DisableInteractions();
            button.OnPointerUp(null);
            button.EnableInteractions();
            // The press put the pressed sprite on. Once interactions are enabled again, the image
            // must be back on the enabled sprite, even though its release was skipped.
            Assert.Same(enabled, image.sprite);
            button.OnPointerDown(null);
            button.OnPointerUp(null);
            Assert.Same(enabled, image.sprite);
            // Two presses have had only one release. Content back at zero means the -10 offset was
            // taken back and not stacked; stacked offsets would leave it at -10.
            Assert.Equal(Vector3.zero, content.localPosition);

            // With no sprites set, a press leaves the image's own sprite.
            button.buttonSprites = default;
            button.OnPointerDown(null);
            button.OnPointerUp(null);
            Assert.Same(enabled, image.sprite);
        }

        [Fact]
        public void ASoundPlaysAtTheReferencePitchAndStaysUntilItsSlowedClipEnds()
        {
            var sound = new GameObject("sound", typeof(AudioSource)).AddComponent<Audio.Entities.Sound>();
            // The source is assigned by hand; the test does not rely on anything filling the field
            // from the AudioSource on the object.
            sound.source = sound.GetComponent<AudioSource>();
            sound.Create();
            var clip = new AudioClip { length = 1 };

            // Random pitch is on but both limits are 0.5, so the range collapses and the pitch
            // must be exactly 0.5 whatever is drawn.
            sound.Play(new Audio.Reference { clip = clip, volume = 1, pitch = 1, randomPitch = true, minRandomPitch = 0.5f, maxRandomPitch = 0.5f });
            Assert.Equal(0.5f, sound.source.pitch);
            // A 1 s clip at half pitch lasts 2 s. The sound is still playing at 1.5 s and has been
            // taken back by 2.5 s.
            EngineLoop.Run(1.5f);
            Assert.True(sound.isCreated);
            EngineLoop.Run(1);
            Assert.False(sound.isCreated);
        }

        [Fact]
        public void ThePhonesPauseAndResumeKeepTheGamesTimeScale()
        {
            TimesManager.Initialize();
            Events.OnApplicationResumed();
            // The game's own slow motion, which the pause must not lose.
            Time.timeScale = 0.05f;

            // Focus and pause both arrive, each way.
            Events.OnApplicationPaused(false);
            // The second pause must not store the 0 the first one set. Otherwise the resumes below
            // would give back 0 instead of 0.05.
            Events.OnApplicationPaused(false);
            Assert.Equal(0f, Time.timeScale);
            Events.OnApplicationResumed();
            Events.OnApplicationResumed();
            Assert.Equal(0.05f, Time.timeScale);
        }

        [Fact]
        public void AQuaternionsMatrixTurnsPointsAsTheQuaternionDoesAndMovesThemNot()
        {
            var rotation = Quaternion.Euler(30, 90, 0);
            var matrix = rotation.ToMatrix();
            var point = new Vector3(1, 2, 3);

            // The 1e-4 tolerance covers float rounding between the two ways of turning (1, 2, 3).
            Assert.True((matrix.MultiplyPoint3x4(point) - rotation * point).magnitude < 1e-4f);
            // A bottom row of (0, 0, 0, 1) means the matrix adds no translation or projection, so
            // MultiplyPoint3x4 only turns the point.
            Assert.Equal(new Vector4(0, 0, 0, 1), new Vector4(matrix.m30, matrix.m31, matrix.m32, matrix.m33));
        }

        [Fact]
        public void APromotionsResultStopsItsRetries()
        {
            Ad.Initialize();
            // The promotion is shown without a callback; its failure alone must end any retry that
            // is pending.
            Ad.Show(Ad.Type.Promotion);
            Events.OnPromotionFailed();
            // DOTween.Kill returns how many tweens it stopped, so 0 under this id means no retry
            // was left waiting.
            Assert.Equal(0, DG.Tweening.DOTween.Kill("ad.promotion.pause"));
        }
    }
}
