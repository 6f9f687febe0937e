/*
 * Drives a computer-controlled runner built on Character: Update dodges deadly obstacles found by
 * box casts, aims at a landing plate while falling, recovers or removes itself once it is behind
 * the player and off camera, and adjusts its speed multiplier to stay near the player. Sideways
 * motion is never applied to the transform here; each routine writes a target into resultPos.x
 * together with posXinterpolateFactor. OnRun starts a looping random sidestep that OnFall stops by
 * name, and BallHit sets stunned, which pauses all steering in Update for about a second.
 */
using Telretor.Entities;
using UnityEngine;
using KinematicCharacterController;
using Telretor.Extensions;
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Managers;

namespace Telretor.Application.Entities
{
    public class Bot : Character, IPoolable
    {
        /// <summary>
        /// Multiplier on the settings' base forward speed (see GetSpeed); Update keeps it between
        /// 0.5 and botSpeedMax.
        /// </summary>
        public float botSpeed;
        public float botSpeedMax;

        /// <summary>
        /// Plate the bot steers toward while falling, with plateShift as its chosen X offset from
        /// that plate's centre; both are picked once per plate and cleared when the bot passes the
        /// plate.
        /// </summary>
        Plate nextPlate;
        float plateShift;

        /// <summary>
        /// Seconds left in which Update skips all steering and speed changes; BallHit sets it to 1.
        /// </summary>
        public float stunned;

        public float plateAngle => SettingsManager.application.generationPlateAngle;

        /// <summary>
        /// When set, the bot aims beside its landing plate instead of onto it, and starts the lose
        /// timer instead of being rescued once it is left behind.
        /// </summary>
        public bool deathWish;

        /// <summary>
        /// With willWin, GetTotalSpeed blends toward the player's speed by winSpeedMod and adds 0.2
        /// while the bot is less than winDistance ahead.
        /// </summary>
        public bool willWin;
        public float winDistance;
        public float winSpeedMod;

        #region Component Framework       
        public override void Subscribe()
        {
            base.Subscribe();
            Events.GameState += OnGame;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();

            Events.GameState -= OnGame;
        }
        #endregion

        #region Character Framework
        /// <summary>
        /// Resets the per-spawn state so a reused pooled bot does not keep a target plate, death
        /// wish, win flag or old interpolation factors.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            nextPlate = null;
            posXinterpolateFactor = 1f;

            deathWish = false;

            botSpeed = Random.Range(1, 1f);
            botSpeedMax = 2;

            willWin = false;

            rotYinterpolateFactor = 0;
        }

        /// <summary>
        /// Syncs the sideways target to the current X when the game state event fires, so the first
        /// steering step starts from where the bot actually stands.
        /// </summary>
        void OnGame()
        {
            resultPos.x = transform.position.x;
        }
        #endregion

        #region Character
        const string botMoveDelay = "BotMoveDelay";

        protected override void OnRun()
        {
            base.OnRun();
            // Repeats MoveOnPlate after a random 0.2 to 0.7 s delay; the name botMoveDelay lets
            // OnFall stop exactly this tween.
            this.Sequence(
                this.Delay(Random.Range(0.2f, 0.7f), () => MoveOnPlate()),
                this.Loops(),
                this.Name(botMoveDelay)
            );
        }

        protected override void OnFall()
        {
            base.OnFall();
            this.StopTween(botMoveDelay, false);
        }

        public override int GetPoolStartElementsCount()
        {
            return 5;
        }

        /// <summary>
        /// Knocks the bot aside: a spike-hit jump, one second of stun, and a tween of resultPos.x
        /// from its current value to one shifted by 3 to 5 units times Math.Chance().
        /// </summary>
        public override void BallHit()
        {
            SpikeHitJump();
            stunned = 1;
            this.Sequence(
                this.Value(
                    1,
                    resultPos.x,
                    resultPos.x + Random.Range(3, 5f) * Math.Chance(),
                    (v) => { resultPos.x = v; }
                )
            );
        }
        #endregion

        /// <summary>
        /// Picks a small random sidestep on a plain plate; on a PlateWithObstacles or with nothing
        /// under the bot it does nothing, leaving dodging to Update.
        /// </summary>
        void MoveOnPlate()
        {
            Plate plateHitParent = groundHit.collider?.GetComponentInParent<Plate>();

            if (plateHitParent is PlateWithObstacles || plateHitParent == null)
            {
                return;
            }

            float botShift = Random.Range(0.5f, 1f) * Math.Chance();
            float futurePosX = GetPositionX() + botShift;
            // Item1 is the plate's right edge and Item2 its left edge, each half the plate width
            // from its centre X.
            var plateBounds = (
                plateHitParent.GetPositionX() + plateHitParent.GetPlateWidth() * 0.5f,
                plateHitParent.GetPositionX() - plateHitParent.GetPlateWidth() * 0.5f
            );
            // A step that would leave the plate is reversed; e.g. plate at 0 with width 4 gives
            // edges ±2, so a bot at 1.6 drawing +0.7 would reach 2.3 and steps -0.7 instead.
            if (futurePosX > plateBounds.Item1 || futurePosX < plateBounds.Item2)
            {
                botShift *= -1;
            }

            // Only 80% of the drawn step is applied, and the low factor 0.01 makes the move a slow
            // drift rather than a jump.
            resultPos.x += botShift * 0.8f;
            posXinterpolateFactor = 0.01f;
        }

        protected override void UpdatePosition()
        {
            base.UpdatePosition();
        }
        
        protected override void Update()
        {
            base.Update();

            // Handles a bot that has fallen behind the player and is off screen: removed once it
            // has lost, sent to the lose timer if it wants to die, otherwise kept alive.
            if (GetPositionZ() < PlayerManager.player.GetPositionZ() && !CharacterRenderer.IsVisibleFrom(CameraManager.camera.GetCamera()))
            {
                if (currentState == CharacterState.Lose)
                {
                    Destroy();
                    return;
                }

                if (deathWish)
                {
                    StartLoseTimer();
                    return;
                }

                // A bot that is being kept alive must not be ended by a lose or fall-stop tween
                // started earlier.
                this.StopTween("LoseTimer", false);
                this.StopTween("FallingStop", false);

                // With no plate anywhere below (ray from 1 unit above, downward, Plate layer only,
                // triggers ignored), the bot is placed 5 units above the closest plate's centre.
                if (!Physics.Raycast(
                        transform.position + Vector3.up,
                        Vector3.down,
                        100000,
                        LayerMask.GetMask("Plate"),
                        QueryTriggerInteraction.Ignore)
                )
                {
                    var closestPlate = GetClosestPlate();
                    if (closestPlate != null)
                    {
                        SetPositionX(closestPlate.GetPositionX());
                        SetPositionY(closestPlate.GetPositionY() + 5f);
                    }
                }
            }

            // While stunned is still 0 or more it only counts down; since a new bot starts at 0,
            // its first frame also skips steering.
            if (stunned >= 0)
            {
                stunned -= Time.deltaTime;
            }
            else
            {
                if (currentState == CharacterState.Fall)
                {
                    if (nextPlate == null)
                    {
                        nextPlate = GetClosestPlate();
                        if (nextPlate != null)
                        {
                            // Random offset of up to a quarter of the plate width on either side;
                            // e.g. width 8 gives at most 2 units from the centre.
                            plateShift = Random.Range(0, nextPlate.GetPlateWidth() * 0.25f) * Math.Chance();
                            if (deathWish)
                            {
                                // Adds a full plate width in the same direction, so with width 8
                                // an offset of 1.5 becomes 9.5, past the 4-unit half width;
                                // Mathf.Sign(0) is 1, so a zero offset goes to the right.
                                plateShift += Mathf.Sign(plateShift) * (nextPlate.GetPlateWidth());
                            }
                        }
                    }
                    else
                    {
                        float posX = nextPlate.transform.position.x + plateShift;

                        // The blend step grows as the bot nears the plate: 10 units above gives
                        // 0.1 per frame, 2 units gives 0.5, and at 1 unit or less Lerp clamps it
                        // to 1.
                        resultPos.x = Mathf.Lerp(resultPos.x, posX, 1 / (GetPositionY() - nextPlate.GetPositionY()));
                        posXinterpolateFactor = 1f;

                        // Once the bot's Z passes the plate's far end, the next falling frame
                        // picks a new plate.
                        if (nextPlate.transform.position.z + nextPlate.GetPlateLength() < transform.position.z)
                        {
                            nextPlate = null;
                        }

                        // Looks up to 20 units ahead along a direction tilted 60 degrees past the
                        // plate slope, with the box rotated to the slope, for deadly obstacles
                        // under the falling path.
                        if (Physics.BoxCast(
                            transform.position + Vector3.up,
                            new Vector3(0.3f, 1f, 0.12f),
                            Quaternion.Euler(plateAngle + 60, 0f, 0) * Vector3.forward,
                            out RaycastHit hit,
                            Quaternion.Euler(plateAngle, 0f, 0),
                            20f,
                            LayerMask.GetMask("DeadlyObstacle"), 
                            QueryTriggerInteraction.Ignore)
                        )
                        {
                            Vector3 hitPoint = hit.point;
                            // Dodge amount is the X gap between hit point and obstacle centre,
                            // pushed 0.5 further out; a hit 0.3 right of centre moves the target
                            // 0.8 to the right.
                            float shift = (hitPoint - hit.collider.bounds.center).x;
                            shift += Mathf.Sign(shift) * 0.5f;

                            Obstacle obstacle = hit.collider.GetComponent<Obstacle>();
                            Plate plateParent = obstacle.plateParent;
                            float plateShiftX = obstacle.transform.position.x - plateParent.transform.position.x;

                            // If the obstacle sits more than a quarter of the plate width off
                            // centre on the side the bot would dodge to, the dodge is flipped
                            // toward the middle; e.g. width 10, obstacle at +3, shift +0.8 becomes
                            // -0.8.
                            if (Mathf.Abs(plateShiftX) > plateParent.GetPlateWidth() * 0.25f && Mathf.Sign(plateShiftX) == Mathf.Sign(shift))
                            {
                                shift *= -1;
                            }


                            resultPos.x += shift;
                            // Keeps the target within 40% of the plate width from its centre, so a
                            // dodge cannot carry the bot off the plate.
                            resultPos.x = Mathf.Clamp(resultPos.x,
                                plateParent.GetPositionX() - plateParent.GetPlateWidth() * 0.4f,
                                plateParent.GetPositionX() + plateParent.GetPlateWidth() * 0.4f
                            );
                        }
                    }
                }

                // Same dodge while running, but cast straight along the plate slope and only 7.5
                // units ahead.
                if (currentState == CharacterState.Run && Physics.BoxCast(
                    transform.position + Vector3.up,
                    new Vector3(0.3f, 1f, 0.12f),
                    Quaternion.Euler(plateAngle, 0f, 0) * Vector3.forward,
                    out RaycastHit hit2,
                    Quaternion.Euler(plateAngle, 0f, 0),
                    7.5f,
                    LayerMask.GetMask("DeadlyObstacle"),
                    QueryTriggerInteraction.Ignore)
                )
                {
                    Vector3 hitPoint = hit2.point;
                    float shift = (hitPoint - hit2.collider.bounds.center).x;
                    shift += Mathf.Sign(shift) * 0.5f;

                    Obstacle obstacle = hit2.collider.GetComponent<Obstacle>();
                    Plate plateParent = obstacle.plateParent;
                    float plateShiftX = obstacle.transform.position.x - plateParent.transform.position.x;

                    if (Mathf.Abs(plateShiftX) > plateParent.GetPlateWidth() * 0.25f && Mathf.Sign(plateShiftX) == Mathf.Sign(shift))
                    {
                        shift *= -1;
                    }

                    resultPos.x += shift;
                    resultPos.x = Mathf.Clamp(resultPos.x,
                        plateParent.GetPositionX() - plateParent.GetPlateWidth() * 0.4f,
                        plateParent.GetPositionX() + plateParent.GetPlateWidth() * 0.4f
                    );

                    // A moderate factor makes the running dodge a quick slide rather than a snap.
                    posXinterpolateFactor = 0.05f;
                }

                // Keeps bots near the player: 30 units or more behind, speed rises 0.02 per frame;
                // 30 or more ahead, it falls 0.02 per frame.
                float playerDist = PlayerManager.player.GetPositionZ() - GetPositionZ();
                if (playerDist > 30)
                {
                    botSpeed += 0.02f;
                }

                if (playerDist < -30)
                {
                    botSpeed -= 0.02f;
                }

                botSpeed = Mathf.Clamp(botSpeed, 0.5f, botSpeedMax);
            }
        }

        protected override float GetSpeed()
        {
            return SettingsManager.application.characterSpeedZ * botSpeed;
        }

        /// <summary>
        /// Outside the Game state bots do not move at all.
        /// </summary>
        public override float GetTotalSpeed()
        {
            if (StatesManager.currentState != StatesManager.State.Game)
            {
                return 0;
            }

            var speed = base.GetTotalSpeed();

            if (willWin)
            {
                speed = Mathf.Lerp(speed, PlayerManager.player.GetTotalSpeed(), winSpeedMod);
                // The difference is negative while the bot is behind, so the 0.2 boost applies
                // from behind until it leads by winDistance; e.g. bot at 100, player at 95,
                // winDistance 10 gives 5 < 10 and a boost.
                if (GetPositionZ() - PlayerManager.player.GetPositionZ() < winDistance)
                {
                    speed += 0.2f;
                }
            }

            return speed;
        }

    }
}
