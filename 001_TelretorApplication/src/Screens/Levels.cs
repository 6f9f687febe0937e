/*
 * Draws the level progress strip on the menu: five level nodes for the current group of five
 * levels, a back line, a progress bar whose width reaches the current level's node, and a drop
 * that keeps falling onto that node. Event handlers show the strip in the menu for normal mode and
 * hide it for other states. OnLevelIncremented only sets isAnimationNeeded, and the next
 * OnStartShowing uses it. That showing either moves the bar one slot forward or, when the new
 * level starts a group, runs the old group out and builds the next one. Nodes come from
 * PoolsManager, and ClearBar releases them when hiding finishes.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Levels : Screen
    {
        /// <summary>
        /// Parent of the pooled level nodes; on the first menu entry it stays deactivated for one
        /// second.
        /// </summary>
        [Header("Levels References")]
        public Node component;
        /// <summary>
        /// Its width is set in reference units to the x of the current level's node, so its right
        /// end sits on that node. Its pivot stays on the left edge except during AnimateHide.
        /// </summary>
        public Node progressBar;
        /// <summary>
        /// Full-length track behind the bar; AnimateShow uses the ratio of bar width to line width
        /// to time how the bar grows.
        /// </summary>
        public Node backLine;
        /// <summary>
        /// Marker that AnimateDrop loops from x = -25 onto the current level node.
        /// </summary>
        public Node drop;

        /// <summary>
        /// Nodes placed by InitLevels in slot order. Only ClearBar empties this list, so InitLevels
        /// expects it to be empty when it starts.
        /// </summary>
        protected List<LevelsNode> levelNodes;
        /// <summary>
        /// Node for CounterManager.values.level. It is reassigned only when that level is in the
        /// group being built, and AnimateDrop reads it.
        /// </summary>
        protected LevelsNode currentLevelNode;
        /// <summary>
        /// Converts screen pixels to units of a 1920-high reference; on a 1080-tall screen it is
        /// 1920 / 1080 ≈ 1.78.
        /// </summary>
        protected float screenScaleFactor;
        /// <summary>
        /// Level number shown in slot 0, e.g. 6 when levels 6 to 10 are shown.
        /// </summary>
        protected int firstLevelInGroup;
        /// <summary>
        /// OnLevelIncremented sets this and every InitLevels clears it at the end, so the advance
        /// animation plays on one showing only.
        /// </summary>
        protected bool isAnimationNeeded;
        /// <summary>
        /// Lets the delayed intro in OnMenuState play on the first menu entry only.
        /// </summary>
        protected bool isStartAnimationPlayed;

        /// <summary>
        /// Group size, and also the number of slots, which sit at one to five sixths of the screen
        /// width.
        /// </summary>
        protected const int levelNodesCount = 5;

        protected void Awake()
        {
            this.levelNodes = new List<LevelsNode>();
            this.screenScaleFactor = 1920f / UnityEngine.Screen.height;
            this.isAnimationNeeded = false;
            this.isStartAnimationPlayed = false;
        }

        public override void Subscribe()
        {
            Events.DailyRewardState += this.OnDailyRewardState;
            Events.MissionsState += this.OnMissionsState;
            Events.MenuState += this.OnMenuState;
            Events.GameState += this.OnGameState;
            Events.SettingsState += this.OnSettingsState;
            Events.StoreState += this.OnStoreState;
            Events.LevelIncremented += this.OnLevelIncremented;
            Events.GameModeChangedToEndless += this.OnGameModeChangedToEndless;
            Events.GameModeChangedToNormal += this.OnGameModeChangedToNormal;
        }

        public override void Unsubscribe()
        {
            Events.MenuState -= this.OnMenuState;
            Events.GameState -= this.OnGameState;
            Events.SettingsState -= this.OnSettingsState;
            Events.StoreState -= this.OnStoreState;
            Events.LevelIncremented -= this.OnLevelIncremented;
            Events.DailyRewardState -= this.OnDailyRewardState;
            Events.MissionsState -= this.OnMissionsState;
            Events.GameModeChangedToEndless -= this.OnGameModeChangedToEndless;
            Events.GameModeChangedToNormal -= this.OnGameModeChangedToNormal;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // Puts both bars back on a left pivot at x 0 and scale 1, which is the state
            // SetProgressBarValue and AnimateShow assume.
            this.ResetBars();

            this.component.Activate();

            // Taken when the level has just gone up to the first level of a group, e.g. 6. The
            // finished group is shown full, then replaced by the new one.
            if (CounterManager.values.level % levelNodesCount == 1 && this.isAnimationNeeded)
            {
                // For level 6, (6 - 1) / 5 - 1 = 0, so firstLevelInGroup becomes 1 and levels 1 to
                // 5 are built. Level 6 is not among them, so InitLevels starts no bar animation
                // and clears isAnimationNeeded.
                int previousLevelGroup = (CounterManager.values.level - 1) / levelNodesCount - 1;

                this.firstLevelInGroup = previousLevelGroup * levelNodesCount + 1;

                this.InitLevels();

                // The bar starts at slot 4 (level 5) and grows to slot 5, which is the full screen
                // width, after 0.7 s.
                this.SetProgressBarValue(this.GetXLevelUI(4));
                this.AnimateProgress(this.GetXLevelUI(5), 0.7f);

                // The first step hides the old strip. The second clears the pools, moves to the
                // next group and rebuilds with isAnimationNeeded set again, so the bar grows from
                // slot -1 (x 0) to slot 0.
                this.Sequence(this.Delay(1.2f, () =>
                {
                    this.AnimateHide();
                }), this.Delay(0.5f, () =>
                {
                    this.ClearBar();

                    this.firstLevelInGroup = this.firstLevelInGroup + levelNodesCount;

                    this.isAnimationNeeded = true;

                    this.InitLevels();

                    this.AnimateShow();
                    this.AnimateDrop();
                }));
            }
            else
            {
                // For level 8, 7 / 5 = 1, so the first level is 6, the slots hold 6 to 10 and
                // level 8 sits in slot 2.
                int currentLevelGroup = (CounterManager.values.level - 1) / levelNodesCount;

                this.firstLevelInGroup = currentLevelGroup * levelNodesCount + 1;

                this.InitLevels();
            }
        }

        /// <summary>
        /// Builds one pooled node per slot, starting at firstLevelInGroup, and sets the bar for the
        /// current level.
        /// </summary>
        protected void InitLevels()
        {
            for (var i = 0; i < levelNodesCount; i++)
            {
                var level = this.firstLevelInGroup + i;

                // GetLevelType takes a zero-based index, hence level - 1. None gives a plain node,
                // Bonus gives a bonus node and any other type gives a decoration node.
                LevelsManager.LevelType levelType = LevelsManager.GetLevelType(level - 1);

                System.Type type;

                if (levelType == LevelsManager.LevelType.None)
                {
                    type = typeof(LevelsNode);
                }
                else if (levelType == LevelsManager.LevelType.Bonus)
                {
                    type = typeof(LevelsNodeBonus);
                }
                else
                {
                    type = typeof(LevelsNodeDecorations);
                }

                LevelsNode levelNode = PoolsManager.CreateElement(type) as LevelsNode;

                levelNode.SetParent(this.component, false);
                levelNode.SetLevel(level);
                levelNode.SetLevelType(levelType);
                // The x from GetXLevelUI is the same value used for bar widths, so the bar ends on
                // this node.
                levelNode.SetPosition(this.GetXLevelUI(i), 0);

                this.levelNodes.Add(levelNode);

                if (CounterManager.values.level == level)
                {
                    this.currentLevelNode = levelNode;

                    // On an animated advance, the bar is set to the previous slot's x and grows to
                    // this slot after 0.7 s, and the node's own animation starts at 0.9 s. For
                    // slot 0 the previous slot is -1, i.e. x 0.
                    if (this.isAnimationNeeded)
                    {
                        this.SetProgressBarValue(this.GetXLevelUI(i - 1));
                        this.AnimateProgress(this.GetXLevelUI(i), 0.7f);
                        levelNode.AnimateCurrentLevel(0.9f);
                    }
                    else
                    {
                        this.SetProgressBarValue(this.GetXLevelUI(i));
                    }
                }
            }
            this.isAnimationNeeded = false;
        }

        /// <summary>
        /// Raises OnLevelsProgressbarStarted with the 0.5 s tween length when the delay ends, then
        /// tweens the width with OutCirc. The start width is read when this method is called, not
        /// when the delay ends, so the bar must already hold its start value.
        /// </summary>
        protected void AnimateProgress(float endWidth, float delay = 0)
        {
            this.progressBar.Sequence(this.progressBar.Delay(delay, () =>
            {
                Events.OnLevelsProgressbarStarted(0.5f);
            }), this.progressBar.Value(0.5, this.GetProgressBarValue(), endWidth, (value) =>
            {
                this.SetProgressBarValue(value);
            }).SetEase(Ease.OutCirc));
        }

        protected void SetProgressBarValue(float value)
        {
            this.progressBar.SetWidth(value);
        }

        protected float GetProgressBarValue()
        {
            return this.progressBar.GetWidth();
        }

        /// <summary>
        /// x of a slot in reference units. width * (slot + 1) / 6 is computed in integers and then
        /// scaled. On a 1080 x 1920 screen, slot 2 gives 1080 * 3 / 6 = 540, slot 4 gives 900, slot
        /// 5 gives 1080 and slot -1 gives 0.
        /// </summary>
        protected float GetXLevelUI(int slot)
        {
            return UnityEngine.Screen.width * (slot + 1) / 6 * this.screenScaleFactor;
        }

        /// <summary>
        /// Clears the pool of each node type and empties the list, so the next InitLevels starts
        /// from an empty strip.
        /// </summary>
        protected void ClearBar()
        {
            PoolsManager.GetPool<LevelsNode>().Clear();
            PoolsManager.GetPool<LevelsNodeBonus>().Clear();
            PoolsManager.GetPool<LevelsNodeDecorations>().Clear();

            this.levelNodes.Clear();
        }

        protected void ResetBars()
        {
            this.backLine.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
            this.progressBar.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
            this.progressBar.SetPositionX(0);
            this.progressBar.SetScaleX(1);
            this.backLine.SetScale(1);
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();

            this.ClearBar();
        }

        protected virtual void OnLevelIncremented()
        {
            this.isAnimationNeeded = true;
        }

        /// <summary>
        /// Only normal mode shows the strip; in endless mode the menu leaves it as it is.
        /// </summary>
        protected virtual void OnMenuState()
        {
            switch (LevelsManager.GetGameMode())
            {
                case LevelsManager.GameMode.Normal:

                    base.Show();

                    // On the first menu entry the nodes stay hidden for 1 s before the strip grows
                    // in; later entries only restart the drop.
                    if (!this.isStartAnimationPlayed)
                    {
                        this.isStartAnimationPlayed = true;

                        this.component.Deactivate();

                        this.Sequence(this.Delay(1, () =>
                        {
                            this.component.Activate();

                            this.AnimateShow();
                            this.AnimateDrop();
                        }));
                    }
                    else
                    {
                        this.AnimateDrop();
                    }

                    break;
            }
        }

        protected virtual void OnGameState()
        {
            base.Hide();
        }

        protected virtual void OnSettingsState()
        {
            base.Hide();
        }

        protected virtual void OnStoreState()
        {
            base.Hide();
        }

        protected virtual void OnDailyRewardState()
        {
            base.Hide();
        }

        protected virtual void OnMissionsState()
        {
            base.Hide();
        }

        /// <summary>
        /// Mode changes outside the menu are ignored here.
        /// </summary>
        protected virtual void OnGameModeChangedToEndless()
        {
            if (StatesManager.currentState == StatesManager.State.Menu)
            {
                base.Hide();
            }
        }

        protected virtual void OnGameModeChangedToNormal()
        {
            if (StatesManager.currentState == StatesManager.State.Menu)
            {
                base.Show();
                this.AnimateShow();
                this.AnimateDrop();
            }
        }

        protected void AnimateShow()
        {
            // Bar and line grow from their left pivots. Scaling the bar over 0.3 * ratio seconds
            // gives it the line's pace, e.g. a 540-wide bar on a 1080-wide line grows in 0.15 s.
            float fillRatio = this.progressBar.GetWidth() / this.backLine.GetWidth();

            this.backLine.SetScaleX(0);
            this.backLine.Sequence(this.backLine.Scale(0.3f, 1f, 1f, 1f));

            this.progressBar.SetScaleX(0);
            this.progressBar.Sequence(this.progressBar.Scale(0.3f * fillRatio, 1f, 1f, 1f));

            // Nodes are set to scale 0 first, then pop in 0.05 s apart with OutBack: slot 0 at
            // 0.05 s and slot 4 at 0.25 s.
            foreach (var node in this.levelNodes)
            {
                node.SetScale(0);
            }

            float delay = 0.05f;
            foreach (var node in this.levelNodes)
            {
                node.Sequence(node.Delay(delay), node.Scale(0.25f, 1f).SetEase(Ease.OutBack));
                delay += 0.05f;
            }
        }

        protected void AnimateHide()
        {
            // Right pivots make both bars shrink toward their right ends. Moving the bar to x =
            // its width keeps its left edge at 0 when the pivot changes.
            this.backLine.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
            this.progressBar.GetComponent<RectTransform>().pivot = new Vector2(1f, 0.5f);
            this.progressBar.SetPositionX(this.progressBar.GetWidth());

            // After 0.12 s the line collapses in 0.3 s and the bar in 0.35 s. The Finish callbacks
            // restore the left pivots and the bar's x for the next AnimateShow.
            this.backLine.Sequence(this.backLine.Delay(0.12f), this.backLine.Scale(0.3f, 0, 1, 1), this.backLine.Finish(() =>
            {
                this.backLine.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
            }));

            this.progressBar.Sequence(this.progressBar.Delay(0.12f), this.progressBar.Scale(0.35f, 0, 1, 1), this.progressBar.Finish(() =>
            {
                this.progressBar.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
                this.progressBar.SetPositionX(0);
            }));

            // Nodes shrink with InBack, 0.05 s apart, starting at once.
            float delay = 0;
            foreach (var node in this.levelNodes)
            {
                node.Sequence(node.Delay(delay), node.Scale(0.2f, 0).SetEase(Ease.InBack));
                delay += 0.05f;
            }
        }

        protected void AnimateDrop()
        {
            // Stops the drop's running tweens so that repeated calls do not stack more loops.
            this.drop.StopTweens(false, false);

            // A 3 s loop: snap x to -25, wait 2 s, fall for 1 s onto currentLevelNode's position
            // as read now, then run the node's scale animation. A rebuilt group needs a new call
            // to pick up its new node.
            this.drop.Sequence(
                this.drop.Finish(() => { this.drop.SetPositionX(-25); }),
                this.drop.Delay(2f),
                this.drop.Move(1f, this.currentLevelNode.GetPosition()).SetEase(Ease.InCubic),
                this.drop.Finish(() => { this.currentLevelNode.AnimationScale(); }),
                this.drop.Loops()
            );

            // A second loop with the same 3 s period runs the node's idle animation at 2.9 s, 0.1
            // s before the drop lands.
            this.drop.Sequence(
                this.drop.Delay(2.9f),
                this.drop.Finish(() => { this.currentLevelNode.AnimateSpineIdle(); }),
                this.drop.Delay(0.1f),
                this.drop.Loops()
            );
        }
    }
}
