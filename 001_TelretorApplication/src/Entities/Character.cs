/*
 * Moves a racing character down a track of plates on each frame. It casts a ray down to find
 * ground, moves forward and toward a steering target X, and applies gravity while the character
 * falls or has lost. ChangeState is the only place that assigns currentState. It runs the matching
 * On* handler, and these handlers start or stop named tweens such as "LoseTimer", "FallingStop"
 * and "Acceleration", which later handlers cancel by name. Forward speed is GetSpeed times
 * speedModification plus two additive boosts; collisions, rings, trampolines and game events all
 * write these shared fields. Changes in competition place drive the crown and the panel emotions.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telretor.Application.Entities
{
    /// <summary>
    /// Subclasses supply GetSpeed and can override the virtual handlers, while this base class
    /// holds the state, movement and crown logic.
    /// </summary>
    public abstract class Character : Entity
    {
        #region variables

        [Header("Character References"), Space(5)]
        public Animator animator;
        public new Collider collider;
        public CharacterPanel characterPanel;
        public CharacterCrown crown;
        public CharacterHat hat;

        [HideInInspector]
        public float currentVelocityY;

        /// <summary>
        /// True for 0.2 after a trampoline or spike jump. While it is set, Update skips
        /// UpdateStates, ground snapping is off and trampoline collisions are ignored, so the
        /// ground just left cannot cancel the jump velocity.
        /// </summary>
        protected bool isJumped = false;
        protected bool isGrounded;
        /// <summary>
        /// Set by UpdateRayCast when the plate under the character holds an eagle ring, and Trick
        /// then withholds the flip.
        /// </summary>
        protected bool isRingOnPlate;

        [SerializeField]
        protected CharacterState currentState;
        protected CharacterLoseReason loseReason;

        [HideInInspector]
        public RaycastHit groundHit;
        [HideInInspector]
        public RaycastHit prevGroundHit;

        [HideInInspector]
        public Vector2 resultPos;

        [HideInInspector]
        public float gravityModification;
        [HideInInspector]
        public float speedModification;
        [HideInInspector]
        public float boostSpeed;
        [HideInInspector]
        public float perfectBoost;

        protected float fallAnimSpeed = 1f;
        /// <summary>
        /// Fraction of the remaining X gap closed on each frame in UpdatePosition, read from
        /// settings on reset.
        /// </summary>
        protected float posXinterpolateFactor;
        protected float rotYinterpolateFactor = 1f;
        protected string victoryAnimName = "victory_2";

        protected float gravity => SettingsManager.application.characterGravityY;

        private Color color;
        /// <summary>
        /// Counter that cycles the TrickIndex animator value through 1, 2 and 3.
        /// </summary>
        private int trickIndex = 0;
        public Renderer CharacterRenderer;


        #endregion

        #region system

        /// <summary>
        /// Subscribe and Unsubscribe add and remove the same four handlers plus the crown children,
        /// so the two must stay matched or callbacks will run twice.
        /// </summary>
        public override void Subscribe()
        {
            base.Subscribe();
            SubscribeChildrenOfType<CharacterCrown>();

            Events.GameState += OnGameState;
            Events.LoseState += OnLoseState;
            Events.CompleteState += OnCompleteState;
            Events.CharactersPlaceChanged += OnCharactersPlaceChanged;
        }
        public override void Unsubscribe()
        {
            base.Unsubscribe();
            UnsubscribeChildrenOfType<CharacterCrown>();

            Events.GameState -= OnGameState;
            Events.LoseState -= OnLoseState;
            Events.CompleteState -= OnCompleteState;
            Events.CharactersPlaceChanged -= OnCharactersPlaceChanged;
        }
        protected override void OnCreate()
        {
            base.OnCreate();

            animator.enabled = true;
            animator.applyRootMotion = false;
            collider.enabled = true;

            StopTween("LoseTimer");

            OnReset();

            // Random.value lies between 0 and 1, so each character gets its own RunOffset animator
            // value.
            animator.SetFloat("RunOffset", UnityEngine.Random.value);

            Events.OnCharacterCreated(this);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            Events.OnCharacterDestroyed(this);
        }

        #endregion

        #region state callbacks

        /// <summary>
        /// Starts running and eases speedModification from 0 to 1 over 1.5 with InOutSine, so the
        /// character accelerates from a standstill.
        /// </summary>
        protected virtual void OnGameState()
        {
            ChangeState(CharacterState.Run);
            animator.SetTrigger("StartRun");

            Sequence(Value(1.5f, 0, 1, (v) =>
            {
                speedModification = v;
            }).SetEase(Ease.InOutSine));
        }
        public virtual void OnLoseState()
        {
            // Zeroing all three speed terms makes GetTotalSpeed return 0, which halts forward
            // motion when the game is lost.
            speedModification = 0;
            boostSpeed = 0;
            perfectBoost = 0;
            characterPanel.HideSmile();
        }
        public virtual void OnCompleteState()
        {
            characterPanel.HideSmile();
        }
        /// <summary>
        /// First takes placeOfFirst and second takes the place after it. For example, with
        /// placeOfFirst 2, first becomes place 2 and second place 3. An emotion shows only while
        /// this character runs, the pair includes a Player and no crown is visible.
        /// </summary>
        protected virtual void OnCharactersPlaceChanged(Character first, Character second, int placeOfFirst)
        {
            bool IsEmotionNeeded()
            {
                bool isRunning = currentState == CharacterState.Run;
                bool involvesPlayer = first is Player || second is Player;

                return isRunning && involvesPlayer;
            }

            // Only the two characters named in the event react; any other character ignores it.
            if (Equals(first))
            {
                SetCompetitionPlace(placeOfFirst);

                if (IsEmotionNeeded() && !crown.isActiveAndEnabled)
                    characterPanel.ShowAndHideEmotion(CharacterPanel.Emotion.Happy);
            }
            else if (Equals(second))
            {
                SetCompetitionPlace(placeOfFirst + 1);

                if (IsEmotionNeeded() && !crown.isActiveAndEnabled)
                    characterPanel.ShowAndHideEmotion(CharacterPanel.Emotion.Angry);
            }
        }

        #endregion

        #region abstract class callbacks

        protected virtual void OnIdle()
        {
            animator.Play("idle_1");
        }
        protected virtual void OnReset()
        {
            // All tweens stop first so that no running tween writes speed or velocity after the
            // fields below are reset.
            StopTweens();
            ChangeState(CharacterState.Idle);
            // Place -1 makes SetCompetitionPlace hide the crown, since only place 0 shows it.
            SetCompetitionPlace(-1);

            posXinterpolateFactor = SettingsManager.application.characterInterpolateFactor;

            characterPanel.HideSmile();
            crown.Destroy();
            characterPanel.DisablePlaceText();

            // Disabling and re-enabling the animator's object restarts the Animator from its
            // default state, so poses and triggers from the previous run do not carry over.
            animator.gameObject.SetActive(false);
            animator.gameObject.SetActive(true);

            animator.transform.localPosition = new Vector3(0, 0, 0);

            animator.GetComponent<Node>().SetRotationY(0);

            speedModification = 0;
            boostSpeed = 0;
            perfectBoost = 0;
            currentVelocityY = 0;

            isJumped = false;
            isRingOnPlate = false;

            SetRotation(0, 0, 0);

            gravityModification = 1;
            fallAnimSpeed = 1;

            resultPos = Vector2.zero;

            StopTween("LoseTimer");
        }
        protected virtual void OnFall()
        {
            // Tilts pitch to 30 degrees by rotating the remaining difference: at 10 degrees it
            // rotates by 20 over 1.5. Rounding skips the tween when pitch is already about 30.
            if (Mathf.RoundToInt(GetRotationX()) != 30)
            {
                Sequence(RotateBy(1.5f, 30 - GetRotationX(), 0, 0));
            }

            Trick();
            animator.SetTrigger("Fall");
            animator.ResetTrigger("Land");

            // Both tweens are named so OnRun can stop them on landing. Fall animation speed climbs
            // from 1 to 3 over 2 while speedModification sinks toward 0.3.
            Sequence(Value(2, 1, 3, v =>
            {
                fallAnimSpeed = v;
                animator.SetFloat("FallAnimSpeed", fallAnimSpeed);
            }), Name("FallingAccel"));

            Sequence(Value(2, speedModification, 0.3f, v =>
            {
                speedModification = v;
            }), Name("FallingStop"));
        }
        protected virtual void OnRun()
        {
            gravityModification = 1;

            StopTween("LoseTimer");

            // isGrounded comes from the raycast that caused this transition. The cast is repeated
            // at the current position so groundHit describes the plate actually landed on.
            if (isGrounded)
            {
                UpdateRayCast(transform.position);

                Plate plate = groundHit.collider?.GetComponentInParent<Plate>();

                if (plate != null)
                {
                    // Distance is measured to the hit collider's own object, not the plate root,
                    // so the landing is judged against the part that was hit.
                    float distanceToCenterX = Math.Abs(transform.position.x - groundHit.collider.gameObject.transform.position.x);

                    // These plate kinds never grade the landing. On other plates, a landing closer
                    // to the center than characterPerfectDistance is Perfect: for example, 0.2
                    // from center against a 0.5 limit.
                    if (plate is PlateWithObstacles 
                        || plate is PlateStart 
                        || plate is PlateFinish 
                        || plate is PlateWithRamps 
                        || plate is PlateTrampoline)
                    {
                        LandingOnPlate(plate, PerfectLandingType.Ignore);
                    }
                    else
                    {
                        // landing on the middle of platform
                        if (distanceToCenterX < SettingsManager.application.characterPerfectDistance)
                        {
                            LandingOnPlate(plate, PerfectLandingType.Perfect);
                        }
                        else
                        {
                            LandingOnPlate(plate, PerfectLandingType.Normal);
                        }
                    }
                }
            }

            currentVelocityY = 0;
            fallAnimSpeed = 1;

            animator.SetTrigger("Land");
            animator.ResetTrigger("Fall");

            // Cancels the falling slowdown so that the Acceleration tween alone brings
            // speedModification back to 1 over 1.
            StopTween("FallingStop");
            StopTween("FallingAccel");

            fallAnimSpeed = 1;

            Sequence(Value(1, speedModification, 1, v =>
            {
                speedModification = v;
            }), Name("Acceleration"));
        }
        protected virtual void OnLose()
        {
            characterPanel.HideSmile();
            characterPanel.DisablePlaceText();

            speedModification = 0;

            Events.OnCharacterLose(this);
        }
        protected virtual void OnFinish()
        {
            boostSpeed = 0;

            StopTween("Acceleration");

            float sequenceDuration = 0.5f;

            // Over 0.5, roll is levelled, speed falls to zero, and X eases toward resultPos.x with
            // a lerp factor shrinking from posXinterpolateFactor to 0, so the sideways drift dies
            // out.
            Sequence(Rotate(sequenceDuration, GetRotationX(), GetRotationY(), 0, false));
            Sequence(Value(sequenceDuration, speedModification, 0, v =>
            {
                speedModification = v;
            }));
            Sequence(Value(sequenceDuration, posXinterpolateFactor, 0, parameter =>
            {
                SetPositionX(Math.Lerp(GetPositionX(), resultPos.x, parameter));
            }));

            // Place 0 plays the victory animation, and every other place plays the lose trigger.
            if (GetPlace() == 0)
                animator.CrossFade(victoryAnimName, 0.15f, 0, 0, 0);
            else
                animator.SetTrigger("Lose");

            // Root motion lets the victory or lose animation move the body, because Update no
            // longer moves a finished character.
            animator.applyRootMotion = true;

            characterPanel.HideSmile();

            HideCrown();

            Events.OnCharacterFinished(this);

            // The lerp callback reads resultPos.x on every tick, so this makes the settle tween
            // hold the X where the character finished. ControlAction no longer changes it in
            // Finish.
            resultPos.x = GetPositionX();
        }
        protected virtual void OnFly()
        {
            // Taking off cancels a pending lose. Clearing both triggers keeps a queued Land or
            // Fall from playing mid-flight.
            StopTween("LoseTimer");

            animator.ResetTrigger("Land");
            animator.ResetTrigger("Fall");
        }

        #endregion

        #region skin callbacks

        /// <summary>
        /// An index of -1 uses the currently selected skin item; any other index reads items[index]
        /// directly and so must be in range.
        /// </summary>
        protected virtual void SetSkin(int index = -1)
        {
            if (index == -1)
                CharacterRenderer.GetComponent<SkinnedMeshRenderer>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).currentItem.data.GetMesh();
            else
                CharacterRenderer.GetComponent<SkinnedMeshRenderer>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Skin).items[index].data.GetMesh();
        }
        /// <summary>
        /// Same selection rule as SetSkin, applied to the hat mesh.
        /// </summary>
        protected virtual void SetHat(int index = -1)
        {
            if (index == -1)
                hat.mesh.GetComponent<MeshFilter>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Hat).currentItem.data.GetMesh();
            else
                hat.mesh.GetComponent<MeshFilter>().sharedMesh = ItemsManager.GetStructure(ItemsManager.ItemType.Hat).items[index].data.GetMesh();
        }
        public virtual void BallHit()
        {

        }
        #endregion

        #region collision callbacks
        /// <summary>
        /// The hit pushes the steering target Math.Random(2, 3) units away from the obstacle's
        /// side, so a character at x 1 hitting an obstacle at x 0 shifts right. speedModification
        /// jumps to -0.5, which with a positive GetSpeed and small boosts moves the character
        /// backward, then eases back to 1 over 0.5. Stopping the previous "Collision" tween first
        /// keeps two recoveries from fighting.
        /// </summary>
        protected virtual void CollisionWithObstacle(Collision collision)
        {
            float collisionSpeedModification;
            collisionSpeedModification = -0.5f;

            resultPos += new Vector2(Math.Random(2, 3) * Mathf.Sign(transform.position.x - collision.collider.transform.position.x), 0);
            speedModification = collisionSpeedModification;

            StopTween("Collision");
            Sequence(Value(0.5f, collisionSpeedModification, 1, v =>
            {
                speedModification = v;
            }), Name("Collision"));
        }
        private void OnCollisionEnter(Collision collision)
        {
            // The reaction is chosen by the collided object's layer name, and layers not listed
            // are ignored.
            string layerName = LayerMask.LayerToName(collision.gameObject.layer);

            switch (layerName)
            {
                case "Ring":
                    switch (collision.collider.GetComponent<Ring>().ringType)
                    {
                        case Ring.RingType.Default:
                            RingBoost();
                            break;
                        case Ring.RingType.Eagle:
                            EagleBoost();
                            break;
                        case Ring.RingType.Spiked:
                            SpikedRingBoost();
                            break;
                        default:
                            break;
                    }
                    break;

                case "Trampoline":
                    // isJumped stays set for 0.2 after a jump, so one trampoline contact launches
                    // only once.
                    if (!isJumped)
                        TrampolineJump();
                    break;

                case "DeadlyObstacle":
                    CollisionWithObstacle(collision);
                    break;
                case "Coin":
                    CollectCoin(collision.gameObject.GetComponent<Coin>());
                    break;
            }
        }
        private void OnTriggerEnter(Collider collider)
        {
            // UpdateStates also finishes on this tag, and the same-state guard in ChangeState
            // keeps OnFinish from running twice. Place 0 finishes with no lose reason and every
            // other place with Lose.
            if (collider.gameObject.tag == "FinishPlate")
            {
                var loseReason = CharactersManager.GetCharacterPlace(this) == 0 ? CharacterLoseReason.None : CharacterLoseReason.Lose;
                ChangeState(CharacterState.Finish, loseReason);
            }
        }

        #endregion

        #region common callbacks
        protected virtual void Trick()
        {
            // Height above the closest plate; it is null when no plate is found, and IsBigStep
            // then reads it as no big step.
            float? translationY = transform.position.y - GetClosestPlate()?.transform.position.y;
            int offsetY = 20;

            bool IsBigStep() => (translationY.GetValueOrDefault() > offsetY) && translationY != null && !isRingOnPlate;

            // A flip needs Math.Probably(100) to hold, a drop of more than 20 above the plate and
            // no eagle ring underfoot. TrickIndex then cycles 1, 2, 3, 1 as trickIndex counts up;
            // otherwise it is set to 0.
            if (Math.Probably(100) && IsBigStep())
            {
                Events.OnCharacterFlipped(this);

                animator.SetInteger("TrickIndex", trickIndex % 3 + 1);
                trickIndex++;
            }
            else
            {
                animator.SetInteger("TrickIndex", 0);
            }
        }
        protected virtual void LandingOnPlate(Plate plate, PerfectLandingType perfect)
        {

        }
        protected virtual void SpikedRingBoost()
        {
            Events.OnCharacterSpikeRingCollected(this);
        }
        protected virtual void RingBoost()
        {
            Events.OnCharacterRingCollected(this);

            // Eases boostSpeed from its current value to characterRingBoost over 0.5, so repeated
            // rings reset the boost rather than stack it.
            Sequence(Value(0.5f, boostSpeed, SettingsManager.application.characterRingBoost, v =>
            {
                boostSpeed = v;
            }));
        }
        protected virtual void CollectCoin(Coin coin)
        {

        }

        public virtual void EagleBoost()
        {
            Events.OnCharacterEagleRingCollected(this);

            StopTween("LoseTimer");
        }
        /// <summary>
        /// UpdatePosition takes one movement step before the ground flag is cleared. The default
        /// trampoline ramps velocity to characterJumpPower over 0.15 and adds a ring-sized boost.
        /// The other variant, used when standing on a PlateTrampoline, drops under 1.8 gravity
        /// while speedModification falls from 0.6 to 0.15 over 0.3. Its "FallingStop" name lets
        /// OnRun cancel it on landing.
        /// </summary>
        protected virtual void TrampolineJump(bool defaultTrampoline = true)
        {
            UpdatePosition();
            isJumped = true;
            Sequence(Delay(0.2f, () => { isJumped = false; }));

            isGrounded = false;

            if (defaultTrampoline)
            {
                Sequence(Value(0.15f, currentVelocityY, SettingsManager.application.characterJumpPower, v =>
                {
                    currentVelocityY = v;
                }).SetEase(Ease.OutCubic));

                Sequence(Value(0.5f, boostSpeed, SettingsManager.application.characterRingBoost, v =>
                {
                    boostSpeed = v;
                }));
            }
            else
            {
                gravityModification = 1.8f;
                currentVelocityY = 0;

                speedModification = 0.6f;

                Sequence(Value(0.3f, speedModification, 0.15f, v =>
                {
                    speedModification = v;
                }), Name("FallingStop"));
            }
        }
        /// <summary>
        /// Works like the non-default trampoline, with lighter 1.5 gravity and a slowdown from 0.6
        /// to 0.1 over 0.5, also named "FallingStop".
        /// </summary>
        protected virtual void SpikeHitJump()
        {
            UpdatePosition();
            isJumped = true;
            Sequence(Delay(0.2f, () => { isJumped = false; }));

            isGrounded = false;

            gravityModification = 1.5f;
            currentVelocityY = 0;

            speedModification = 0.6f;

            Sequence(Value(0.5f, speedModification, 0.1f, v =>
            {
                speedModification = v;
            }), Name("FallingStop"));
        }

        #endregion

        #region get/set

        protected abstract float GetSpeed();

        public CharacterLoseReason GetLoseReason()
        {
            return loseReason;
        }
        public CharacterState GetState()
        {
            return currentState;
        }
        /// <summary>
        /// Re-entering the current state does nothing, so each handler runs once per transition and
        /// a repeated call cannot overwrite loseReason. State and reason are stored before the
        /// handler runs, so the handler sees them.
        /// </summary>
        public virtual void ChangeState(CharacterState state, CharacterLoseReason loseReason = CharacterLoseReason.None)
        {
            if (GetState() == state) return;

            currentState = state;
            this.loseReason = loseReason;

            switch (state)
            {
                case CharacterState.Fall: OnFall(); break;
                case CharacterState.Run: OnRun(); break;
                case CharacterState.Lose: OnLose(); break;
                case CharacterState.Finish: OnFinish(); break;
                case CharacterState.Idle: OnIdle(); break;
                case CharacterState.Fly: OnFly(); break;
            }
        }
        /// <summary>
        /// For example, GetSpeed 0.5, speedModification 0.6 and boostSpeed 0.1 give 0.4 units per
        /// frame.
        /// </summary>
        public virtual float GetTotalSpeed()
        {
            return GetSpeed() * speedModification + boostSpeed + perfectBoost;
        }
        public float GetBoostSpeed()
        {
            return boostSpeed;
        }
        public float GetCurrentVelocityY()
        {
            return currentVelocityY;
        }

        #endregion

        #region other stuff

        /// <summary>
        /// Ignored once finished, lost, or outside the Game state. The target X moves by the drag
        /// delta and is then clamped between walls found by 1-unit side rays on the Plate layer,
        /// kept 0.3 away from them, or by characterMaxPosX when no wall is hit. A wall hit at x 2
        /// caps the target at 1.7.
        /// </summary>
        public virtual void ControlAction(Vector2 delta)
        {
            if (GetState() == CharacterState.Finish || 
                GetState() == CharacterState.Lose || 
                StatesManager.currentState != StatesManager.State.Game)
            {
                return;
            }

            resultPos.x += delta.x;

            bool wallOnRight = Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), new Vector3(1, 0, 0), out RaycastHit hitRight, 1, LayerMask.GetMask("Plate"));
            bool wallOnLeft = Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), new Vector3(-1, 0, 0), out RaycastHit hitLeft, 1, LayerMask.GetMask("Plate"));

            resultPos = new Vector2(Mathf.Clamp(resultPos.x, wallOnLeft ? hitLeft.point.x + 0.3f : -SettingsManager.application.characterMaxPosX, wallOnRight ? hitRight.point.x - 0.3f : SettingsManager.application.characterMaxPosX), resultPos.y);
        }
        /// <summary>
        /// The panel shows the place from CharactersManager, while newPlace only decides the crown.
        /// The crown appears for place 0 before the level end during Game and is hidden otherwise.
        /// </summary>
        public void SetCompetitionPlace(int newPlace)
        {
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                characterPanel.SetPlace(GetPlace());
                characterPanel.EnablePlaceText();

            }

            if (newPlace == 0 && GetLevelProgress() < 1)
            {
                if (StatesManager.currentState == StatesManager.State.Game)
                    ShowCrown();
            }
            else
            {
                HideCrown();
            }
        }
        /// <summary>
        /// No crown is shown in bonus levels or endless mode. It replaces the place text and smile,
        /// then scales from 0 to 1 over 0.6 with an overshoot.
        /// </summary>
        public virtual void ShowCrown()
        {
            if (LevelsManager.IsBonusLevel()) return;

            if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Endless) return;

            characterPanel.DisablePlaceText();
            characterPanel.HideSmile(false);
            crown.Create(true);

            crown.SetScale(0);
            crown.StopTweens();
            crown.Sequence(crown.Scale(0.6f, 1).SetEase(Ease.OutBack));

            Events.OnCharacterCrownShowed(this);
        }
        /// <summary>
        /// The "hideCrown" id check keeps a second call from restarting a hide already playing. The
        /// crown shrinks over 0.2 and is destroyed when the shrink completes.
        /// </summary>
        public void HideCrown()
        {
            if (crown.isActiveAndEnabled && crown.GetTween("hideCrown") == null)
            {
                crown.StopTweens();
                crown.Sequence(crown.Scale(0.2f, 0)
                    .SetEase(Ease.InBack),
                    crown.Finish(() => crown.Destroy()))
                    .SetId("hideCrown");
            }
        }
        /// <summary>
        /// Uses the same guard as HideCrown, so an animated hide already in progress is left to
        /// finish.
        /// </summary>
        public void HideCrownInstant()
        {
            if (crown.isActiveAndEnabled && crown.GetTween("hideCrown") == null)
            {
                crown.StopTweens();
                crown.Destroy();
            }
        }
        public virtual int GetPlace()
        {
            return CharactersManager.GetCharacterPlace(this);
        }
        public virtual void SetColor32(Color32 color)
        {
            this.color = color;

            // A property block sets _BaseColor for this renderer alone, without changing the
            // shared material.
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
            CharacterRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor("_BaseColor", color);
            CharacterRenderer.SetPropertyBlock(propertyBlock);
        }
        public virtual Color GetColor32()
        {
            return color;
        }
        /// <summary>
        /// Scans plates in list order and takes the first whose position plus half its length lies
        /// ahead in Z. When the next plate is within generationPairedPlatesOffsetZ, a
        /// Math.Chance(50) roll picks one of the two. Returns null when no plate qualifies or the
        /// list is empty.
        /// </summary>
        public virtual Plate GetClosestPlate()
        {
            for (int i = 0; i < PlatesManager.plates.Count; i++)
            {
                Plate item = PlatesManager.plates[i];

                if (item.transform.position.z + item.GetPlateLength() * 0.5f > transform.position.z)
                {
                    int nextPlateIndex = Mathf.Min(i + 1, PlatesManager.plates.Count - 1);
                    float distanceToNext = PlatesManager.plates[nextPlateIndex].transform.position.z - item.transform.position.z;

                    if (distanceToNext <= SettingsManager.application.generationPairedPlatesOffsetZ)
                    {
                        if (Math.Chance(50) != 1)
                            return PlatesManager.plates[nextPlateIndex];
                        else
                            return item;
                    }
                    else
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// For example, z 50 on a 200-long level gives 0.25, and beyond the end the value stays at
        /// 1.
        /// </summary>
        public virtual float GetLevelProgress()
        {
            return Mathf.Clamp(transform.position.z / LevelsManager.GetCurrentLevelLength(), 0, 1);
        }
        public virtual float GetDistance()
        {
            return transform.position.z;
        }

        #endregion

        #region updates

        /// <summary>
        /// Speeds are per-frame amounts scaled by Time.timeScale. While running or airborne, X
        /// closes posXinterpolateFactor of the gap to resultPos.x: with factor 0.1, x 0 and target
        /// 2, it moves to 0.2.
        /// </summary>
        protected virtual void UpdatePosition()
        {
            Vector3 result = transform.position;
            CharacterState state = GetState();

            if (state == CharacterState.Run || state == CharacterState.Fall || state == CharacterState.Fly)
            {
                result.x = Mathf.Lerp(GetPositionX(), resultPos.x, posXinterpolateFactor * Time.timeScale);
            }

            float totalSpeed;

            if (currentState != CharacterState.Finish)
            {
                totalSpeed = GetTotalSpeed();
            }
            else
            {
                totalSpeed = 0;
            }

            result.z = GetPositionZ() + totalSpeed * Time.timeScale;
            result.y = GetPositionY() + currentVelocityY * Time.timeScale;

            // Animation speed follows total speed: 0.5 gives 0.8 + 0.9 = 1.7, while 0 is raised to
            // 1 and 1 is capped at 2.5.
            animator.SetFloat("SpeedMultiplier", Mathf.Clamp(0.8f + totalSpeed * 1.8f, 1f, 2.5f));

            // Casting from the proposed position makes ground snapping use the ground under where
            // the character is moving to.
            UpdateRayCast(result);

            if (isGrounded && !isJumped)
            {
                // Snapping to the hit point and storing the height change as velocity keeps the
                // character on slopes. It also carries that vertical speed if the character runs
                // off an edge.
                result.y = groundHit.point.y;
                currentVelocityY = result.y - transform.position.y;
            }

            // Body yaw leans toward the steering target at 8 degrees per unit of gap, limited to
            // 20, so a gap of 1.5 gives 12.
            animator.GetComponent<Node>()?.SetRotationY(Mathf.LerpAngle(animator.GetComponent<Node>().GetRotationY(), Mathf.Clamp((resultPos.x - GetPositionX()) * 8, -20, 20), Time.timeScale * rotYinterpolateFactor));

            SetPosition(result);
        }
        protected virtual void UpdateRotation()
        {
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                if (isGrounded)
                {
                    // Pitch eases 5 percent per frame toward the slope, which is the angle between
                    // up and the ground normal.
                    SetRotationX(Mathf.LerpAngle(GetRotationX(), Vector3.Angle(Vector3.up, groundHit.normal), 0.05f * Time.timeScale));
                }

                CharacterState state = GetState();

                if (state == CharacterState.Run || state == CharacterState.Fall || state == CharacterState.Fly)
                {
                    // Roll leans against the steering gap at -3 degrees per unit, within plus or
                    // minus 10, so a gap of 2 gives -6.
                    SetRotationZ(Mathf.LerpAngle(GetRotationZ(), Mathf.Clamp((resultPos.x - GetPositionX()) * -3, -10, 10), Time.timeScale));
                }
            }
        }
        protected virtual void UpdateStates()
        {
            // Boost drains by a tenth of characterBoostPower per frame, never below 0. On a boost
            // plate the full power is then added, a net gain of nine tenths of it.
            boostSpeed = Mathf.Max(boostSpeed - SettingsManager.application.characterBoostPower * 0.1f * Time.timeScale, 0);

            UpdateRayCast(transform.position);
            UpdateRotation();

            if (isGrounded)
            {
                // Touching ground while falling or flying is the landing, and switching to Run is
                // what runs OnRun.
                if (GetState() == CharacterState.Fall || GetState() == CharacterState.Fly)
                {
                    ChangeState(CharacterState.Run);
                }

                if (groundHit.collider?.gameObject.tag == "BoostPlate")
                {
                    boostSpeed += SettingsManager.application.characterBoostPower * Time.timeScale;
                }

                if (groundHit.collider?.gameObject.tag == "FinishPlate")
                {
                    var loseReason = CharactersManager.GetCharacterPlace(this) == 0 ? CharacterLoseReason.None : CharacterLoseReason.Lose;
                    ChangeState(CharacterState.Finish, loseReason);
                }
            }
            else
            {
                // Idle and lost characters are never switched to Fall, so a character waiting at
                // the start or already lost keeps its state.
                if (GetState() != CharacterState.Fall 
                    && GetState() != CharacterState.Lose 
                    && GetState() != CharacterState.Fly
                    && GetState() != CharacterState.Idle)
                {
                    ChangeState(CharacterState.Fall);
                }
            }

            // Gravity acts only while falling or lost and is scaled by gravityModification.
            if (GetState() == CharacterState.Fall || GetState() == CharacterState.Lose)
            {
                currentVelocityY -= SettingsManager.application.characterGravityY * Time.timeScale * gravityModification;
            }

            // A trampoline plate underfoot triggers the drop variant of TrampolineJump, and
            // isJumped blocks a repeat for 0.2.
            if (groundHit.collider?.GetComponentInParent<PlateTrampoline>() && !isJumped)
            {
                TrampolineJump(false);
            }

            if (PlatesManager.finishPlate != null)
            {
                Node finish = (PlatesManager.finishPlate as PlateFinish).finish;
                Vector3 finishPoint = finish.transform.position + Vector3.forward * finish.GetSize().z;
                float tanAngle = Mathf.Tan(SettingsManager.application.generationPlateAngle * Mathf.Deg2Rad);
                // The limit is the plane through the finish point square to the track, which
                // slopes down at the plate angle, so it lies further along Z above that point and
                // further back below it. With a 30 degree angle and 10 units below, the limit
                // moves about 5.8 units back.
                float distanceModification = (transform.position.y - finishPoint.y) * tanAngle;

                // Being past that plane loses the race with reason Fall, after the crown is
                // hidden.
                if (transform.position.z > finishPoint.z + distanceModification)
                {
                    HideCrown();
                    ChangeState(CharacterState.Lose, CharacterLoseReason.Fall);
                }
            }
        }
        /// <summary>
        /// The ray starts 1 unit above the given point, plus up to 2 more for vertical speed. It
        /// reaches 0.4 below the point while 1.5 times the velocity stays between -2 and 1. At
        /// velocity 2 it starts 2 up and is 4.4 long, reaching 2.4 below, so a fast step still
        /// finds the ground. Triggers are ignored.
        /// </summary>
        protected virtual void UpdateRayCast(Vector3 start)
        {
            isGrounded = Physics.Raycast(start + new Vector3(0, 1 + Math.Abs(Mathf.Clamp(currentVelocityY * 1.5f, -2, 1)), 0), Vector3.down, out groundHit, 1.4f + Math.Abs(currentVelocityY * 1.5f), LayerMask.GetMask("Plate"), QueryTriggerInteraction.Ignore);

            if (isGrounded)
            {
                // prevGroundHit keeps the last hit that found ground, while groundHit is
                // overwritten even on a miss.
                prevGroundHit = groundHit;
            }

            if (isGrounded)
            {
                if (groundHit.collider.GetComponentInParent<Plate>()?.ring?.ringType == Ring.RingType.Eagle)
                {
                    isRingOnPlate = true;
                }
                else
                {
                    isRingOnPlate = false;
                }
            }
        }
        /// <summary>
        /// While falling, a lose timer starts when some plate ahead lies more than 10 above the
        /// character. It also starts when no plate both ends ahead in Z and has its y minus height
        /// below the character.
        /// </summary>
        protected virtual void UpdateLose()
        {
            if (GetState() == CharacterState.Fall)
            {
                int plateCount = 0;

                foreach (Plate plate in PlatesManager.plates)
                {
                    if (transform.position.z < plate.transform.position.z
                        && transform.position.y < plate.transform.position.y - 10)
                    {
                        StartLoseTimer();
                        break;
                    }

                    if (transform.position.z < plate.transform.position.z + plate.GetPlateLength()
                        && transform.position.y > plate.transform.position.y - plate.GetPlateHeight())
                    {
                        plateCount++;
                    }
                }

                // An empty plate list also starts the timer.
                if (PlatesManager.plates.Count == 0 || plateCount == 0)
                {
                    StartLoseTimer();
                }
            }
        }

        #endregion

        /// <summary>
        /// Characters update only in the Game, Finish, Missions, DailyReward and Revive app states;
        /// other states freeze them. A lost character is only moved by UpdatePosition, with no
        /// state checks or gravity. A finished one is left to root motion, and UpdateStates is
        /// skipped while isJumped is set.
        /// </summary>
        protected virtual void Update()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.Settings:
                case StatesManager.State.Store:
                case StatesManager.State.Complete:
                case StatesManager.State.Lose:
                    break;
                case StatesManager.State.Game:
                case StatesManager.State.Finish:
                case StatesManager.State.Missions:
                case StatesManager.State.DailyReward:
                case StatesManager.State.Revive:
                    switch (currentState)
                    {
                        case CharacterState.Lose:
                            UpdatePosition();
                            break;

                        case CharacterState.Finish:

                            break;

                        default:
                            if (GetState() == CharacterState.Lose && GetLoseReason() != CharacterLoseReason.Fall) return;

                            if (!isJumped)
                                UpdateStates();

                            UpdatePosition();
                            UpdateLose();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// One second after the first call, the character loses with reason Fall. The null check
        /// keeps repeated calls from restarting the countdown, and OnRun, OnFly, EagleBoost,
        /// OnCreate and OnReset stop it.
        /// </summary>
        protected void StartLoseTimer()
        {
            if (GetTween("LoseTimer") == null)
            {
                Sequence(Delay(1, () => ChangeState(CharacterState.Lose, CharacterLoseReason.Fall)),
                    Name("LoseTimer"));
            }
        }

        public enum CharacterState
        {
            None,
            Idle,
            Run,
            Fall,
            Fly,
            Lose,
            Finish
        }
        public enum CharacterLoseReason
        {
            None,
            Lose,
            Fall
        }
        /// <summary>
        /// Ignore marks landings on plate kinds that are never graded as normal or perfect.
        /// </summary>
        public enum PerfectLandingType
        {
            Ignore,
            Normal,
            Perfect
        }
    }
}
