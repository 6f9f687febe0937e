/*
 * Gives the project's MonoBehaviours one lifecycle plus transform, look and tween shortcuts.
 * Create marks the node created, activates it and runs OnCreate; Destroy clears the mark, kills
 * its sequences, runs OnDestroy only for a created node, deactivates it and, when releasing, hands
 * a pooled node back through Pool.Destroy with its index. Sequences built with Sequence or Spawn
 * are kept in a list that Pause, Resume, StopTweens, StopTween and GetTween work on; every other
 * tween helper returns a tween that the node does not track.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// Base of the project's objects: event subscription, pooling, activation, transform and look
    /// shortcuts, and tweens that belong to the node. Create activates the node and Destroy
    /// deactivates it (a pooled node goes back to its pool). Positions, rotations and scales are
    /// local.
    /// </summary>
    public class Node : MonoBehaviour
    {
        /// <summary>
        /// A name or loop setting handed to Sequence among its tweens.
        /// </summary>
        public class TweenOption
        {
            /// <summary>
            /// The name becomes the sequence's id, which StopTween and GetTween look up; loops of 0
            /// leaves looping unset, and -1, which Loops() passes, makes DOTween loop without end.
            /// </summary>
            public string name;
            public int loops;
            public LoopType loopType;
            public TweenCallback complete;
        }

        /// <summary>
        /// Set by Create and cleared by Destroy; Start reads it so a node created by code before
        /// its first frame is not created again, and Destroy reads it so OnDestroy and the
        /// hand-back to the pool run once per creation.
        /// </summary>
        [HideInInspector] public bool isCreated;
        public bool disableOnStart;

        protected Pool pool;
        /// <summary>
        /// -1 means no pool; Start treats any index of 0 or more as a copy waiting in a pool, and
        /// Destroy passes the index to Pool.Destroy.
        /// </summary>
        protected int poolIndex = -1;
        /// <summary>
        /// Holds only sequences from Sequence and Spawn; each removes itself when killed, through
        /// the OnKill set in Compose.
        /// </summary>
        private readonly List<Tween> tweens = new List<Tween>();

        #region Lifecycle
        public virtual void Subscribe() { }
        public virtual void Unsubscribe() { }

        protected virtual void OnCreate() { }
        /// <summary>
        /// Unity also calls methods with these names as its own messages: OnEnable and OnDisable on
        /// activation and deactivation, OnDestroy when the GameObject itself is destroyed, so an
        /// override runs from both sources.
        /// </summary>
        protected virtual void OnDestroy() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        /// <summary>
        /// A scene node that nothing created yet is created on its first frame; one that waits in
        /// a pool, or asks to start disabled, is put away instead.
        /// </summary>
        protected virtual void Start()
        {
            if (isCreated) return;
            // Destroy(false) deactivates without releasing, and since the node was never created
            // it neither runs OnDestroy nor touches the pool.
            if (disableOnStart || poolIndex >= 0) Destroy(false);
            else Create();
        }

        /// <summary>
        /// CharactersManager reads this on the pooled Bot as the number of bots in a race, so with
        /// this default of 0 no bot is placed.
        /// </summary>
        public virtual int GetPoolStartElementsCount() => 0;
        public virtual void Pause() => tweens.ToList().ForEach(t => t.Pause());
        public virtual void Resume() => tweens.ToList().ForEach(t => t.Play());

        public void SubscribeChildren() => SubscribeChildrenOfType<Node>();
        public void UnsubscribeChildren() => UnsubscribeChildrenOfType<Node>();

        public void SubscribeChildrenOfType<T>() where T : Node
        {
            // GetComponentsInChildren also returns this node's own component and, with true,
            // inactive children; the filter drops the node itself so only children are subscribed.
            foreach (var child in GetComponentsInChildren<T>(true).Where(child => child != this)) child.Subscribe();
        }

        public void UnsubscribeChildrenOfType<T>() where T : Node
        {
            foreach (var child in GetComponentsInChildren<T>(true).Where(child => child != this)) child.Unsubscribe();
        }
        #endregion

        #region Pool and activation
        public void SetPool(Pool pool) => this.pool = pool;
        public void SetPoolIndex(int index) => poolIndex = index;

        public virtual Node Create(bool resetTransform = false)
        {
            if (resetTransform)
            {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
            }

            // isCreated is set before activation, so OnEnable overrides that Unity runs during
            // SetActive already see the node as created; OnCreate runs afterwards, on an active
            // object.
            isCreated = true;
            gameObject.SetActive(true);
            OnCreate();
            return this;
        }

        public void Destroy() => Destroy(true);

        /// <summary>
        /// Deactivates the node; with release set, a pooled node is also handed back to its pool.
        /// </summary>
        public virtual void Destroy(bool release)
        {
            var wasCreated = isCreated;
            isCreated = false;
            // Only the node's own sequences are killed, not its children's, and before OnDestroy,
            // so an override no longer sees them running.
            StopTweens();
            if (wasCreated) OnDestroy();
            gameObject.SetActive(false);

            if (release && wasCreated && pool != null)
            {
                // The pool reference is cleared before Pool.Destroy, so once handed back the node
                // needs SetPool again before a later Destroy can release it.
                var owner = pool;
                pool = null;
                owner.Destroy(poolIndex);
            }
        }

        public void Activate() => gameObject.SetActive(true);
        public void Deactivate() => gameObject.SetActive(false);
        #endregion

        #region Hierarchy
        public void SetParent(Node parent) => SetParent(parent, true);
        /// <summary>
        /// With worldPositionStays true the node keeps its world pose; CharactersManager parents a
        /// bot with false so SetPosition is read in the plate's space, then unparents with true so
        /// the bot stays where the plate put it.
        /// </summary>
        public void SetParent(Node parent, bool worldPositionStays) => transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
        public Node GetParent() => transform.parent == null ? null : transform.parent.GetComponent<Node>();
        public void SetName(string name) => gameObject.name = name;
        public string GetName() => gameObject.name;

        /// <summary>
        /// The hierarchy is the editor's window; the player has none, so there is nothing to hide.
        /// </summary>
        public void HideInHierarchy() { }
        public void ShowInHierarchy() { }
        #endregion

        #region Transform
        public Vector3 GetPosition() => transform.localPosition;
        public float GetPositionX() => transform.localPosition.x;
        public float GetPositionY() => transform.localPosition.y;
        public float GetPositionZ() => transform.localPosition.z;
        public void SetPosition(Vector3 position) => transform.localPosition = position;
        public void SetPosition(double x, double y) => SetPosition(x, y, GetPositionZ());
        public void SetPosition(double x, double y, double z) => transform.localPosition = new Vector3((float)x, (float)y, (float)z);
        public void SetPositionX(double x) => SetPosition(x, GetPositionY(), GetPositionZ());
        public void SetPositionY(double y) => SetPosition(GetPositionX(), y, GetPositionZ());
        public void SetPositionZ(double z) => SetPosition(GetPositionX(), GetPositionY(), z);

        /// <summary>
        /// Unity reports euler angles in the 0 to 360 range, so after SetRotationZ(-90)
        /// GetRotationZ returns 270; the single-axis setters read the other two axes back in this
        /// form.
        /// </summary>
        public Vector3 GetRotation() => transform.localEulerAngles;
        public float GetRotationX() => transform.localEulerAngles.x;
        public float GetRotationY() => transform.localEulerAngles.y;
        public float GetRotationZ() => transform.localEulerAngles.z;
        public void SetRotation(Vector3 rotation) => transform.localEulerAngles = rotation;
        public void SetRotation(double angle) => SetRotation(angle, angle, angle);
        public void SetRotation(double x, double y, double z) => transform.localEulerAngles = new Vector3((float)x, (float)y, (float)z);
        public void SetRotationX(double x) => SetRotation(x, GetRotationY(), GetRotationZ());
        public void SetRotationY(double y) => SetRotation(GetRotationX(), y, GetRotationZ());
        public void SetRotationZ(double z) => SetRotation(GetRotationX(), GetRotationY(), z);

        public float GetScale() => transform.localScale.x;
        public float GetScaleX() => transform.localScale.x;
        public float GetScaleY() => transform.localScale.y;
        public float GetScaleZ() => transform.localScale.z;
        public void SetScale(double scale) => SetScale(scale, scale, scale);
        public void SetScale(Vector3 scale) => transform.localScale = scale;
        public void SetScale(double x, double y, double z) => transform.localScale = new Vector3((float)x, (float)y, (float)z);
        public void SetScaleX(double x) => SetScale(x, GetScaleY(), GetScaleZ());
        public void SetScaleY(double y) => SetScale(GetScaleX(), y, GetScaleZ());
        public void SetScaleZ(double z) => SetScale(GetScaleX(), GetScaleY(), z);

        /// <summary>
        /// The world size of what the node draws (its renderers' bounds), else its world scale.
        /// </summary>
        public Vector3 GetSize()
        {
            // Only active renderers count, as no includeInactive flag is passed, and their bounds
            // are world-space boxes: two unit cubes centred 3 apart on x give a size of 4, 1, 1.
            var renderers = GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0) return transform.lossyScale;
            var bounds = renderers[0].bounds;
            foreach (var renderer in renderers) bounds.Encapsulate(renderer.bounds);
            return bounds.size;
        }

        /// <summary>
        /// A RectTransform gives its sizeDelta.x; any other transform gives its local x scale.
        /// </summary>
        public float GetWidth() => (transform as RectTransform)?.sizeDelta.x ?? transform.localScale.x;

        public void SetWidth(float width)
        {
            if (transform is RectTransform rect) rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
        #endregion

        #region Look
        public void SetColor(Color color)
        {
            // The first of UI graphic, sprite renderer and renderer wins; Renderer.material gives
            // the renderer its own copy of the material, so the colour reaches no other object
            // sharing that material.
            if (GetComponent<UnityEngine.UI.Graphic>() is UnityEngine.UI.Graphic graphic) graphic.color = color;
            else if (GetComponent<SpriteRenderer>() is SpriteRenderer sprite) sprite.color = color;
            else if (GetComponent<Renderer>() is Renderer renderer) renderer.material.color = color;
        }

        public Color GetColor()
        {
            if (GetComponent<UnityEngine.UI.Graphic>() is UnityEngine.UI.Graphic graphic) return graphic.color;
            if (GetComponent<SpriteRenderer>() is SpriteRenderer sprite) return sprite.color;
            if (GetComponent<Renderer>() is Renderer renderer) return renderer.material.color;
            return UnityEngine.Color.white;
        }

        public void SetSprite(Sprite sprite)
        {
            if (GetComponent<UnityEngine.UI.Image>() is UnityEngine.UI.Image image) image.sprite = sprite;
            else if (GetComponent<SpriteRenderer>() is SpriteRenderer renderer) renderer.sprite = sprite;
        }

        /// <summary>
        /// The alpha of a canvas group when the node has one, else of its colour.
        /// </summary>
        public void SetFade(double fade)
        {
            // A canvas group's alpha covers everything under it; without one the alpha goes
            // through GetColor and SetColor, so a node with no look component keeps nothing.
            if (GetComponent<CanvasGroup>() is CanvasGroup group) { group.alpha = (float)fade; return; }
            var color = GetColor();
            color.a = (float)fade;
            SetColor(color);
        }

        public float GetFade() => GetComponent<CanvasGroup>() is CanvasGroup group ? group.alpha : GetColor().a;

        public void SetField(float field)
        {
            if (GetComponentInChildren<UnityEngine.Camera>() is UnityEngine.Camera camera) camera.fieldOfView = field;
        }

        public void SetProgress(float progress)
        {
            // Image clamps fillAmount to the 0 to 1 range, and it shows only on a filled image.
            if (GetComponent<UnityEngine.UI.Image>() is UnityEngine.UI.Image image) image.fillAmount = progress;
        }

        public virtual void SetKinematic(bool state)
        {
            if (GetComponent<Rigidbody>() is Rigidbody body) body.isKinematic = state;
        }

        public bool GetKinematic() => GetComponent<Rigidbody>() is Rigidbody body && body.isKinematic;
        #endregion

        #region Tweens
        /// <summary>
        /// Plays the tweens one after another; a Name or Loops among them names or loops the whole
        /// sequence, and a Complete runs when it ends.
        /// </summary>
        public Sequence Sequence(params object[] elements) => Compose(false, elements);

        /// <summary>
        /// Plays the tweens together.
        /// </summary>
        public Sequence Spawn(params object[] elements) => Compose(true, elements);

        private Sequence Compose(bool together, object[] elements)
        {
            var sequence = DOTween.Sequence().SetTarget(this);

            // Elements are read in order, so a later option of the same kind overrides an earlier
            // one; anything that is neither a tween nor an option is skipped.
            foreach (var element in elements)
            {
                if (element is Tween tween)
                {
                    if (together) sequence.Join(tween);
                    else sequence.Append(tween);
                }
                else if (element is TweenOption option)
                {
                    if (option.name != null) sequence.SetId(option.name);
                    if (option.loops != 0) sequence.SetLoops(option.loops, option.loopType);
                    if (option.complete != null) sequence.OnComplete(option.complete);
                }
            }

            tweens.Add(sequence);
            // DOTween keeps one OnKill callback per tween, so setting OnKill again on the returned
            // sequence replaces this one and the killed sequence stays in the list.
            sequence.OnKill(() => tweens.Remove(sequence));
            return sequence;
        }

        public Sequence Delay(double time, TweenCallback action = null)
        {
            // Delay and Finish build sequences the node does not track, so StopTweens cannot reach
            // them unless they are passed into Sequence or Spawn.
            var sequence = DOTween.Sequence().AppendInterval((float)time);
            if (action != null) sequence.AppendCallback(action);
            return sequence;
        }

        public Sequence Finish(TweenCallback action) => DOTween.Sequence().AppendCallback(action);
        public TweenOption Complete(TweenCallback action) => new TweenOption { complete = action };
        public TweenOption Name(string name) => new TweenOption { name = name };
        public TweenOption Loops() => Loops(-1, LoopType.Restart);
        public TweenOption Loops(LoopType type) => Loops(-1, type);
        public TweenOption Loops(int count, LoopType type) => new TweenOption { loops = count, loopType = type };

        public DG.Tweening.Tweener Scale(double duration, double scale) => transform.DOScale((float)scale, (float)duration);
        public DG.Tweening.Tweener Scale(double duration, double x, double y, double z) => transform.DOScale(new Vector3((float)x, (float)y, (float)z), (float)duration);

        public DG.Tweening.Tweener Move(double duration, Vector3 position) => transform.DOLocalMove(position, (float)duration);
        /// <summary>
        /// Missing axes are read when the tween is made, not when it starts, so inside a Sequence
        /// they come from the pose at build time.
        /// </summary>
        public DG.Tweening.Tweener Move(double duration, double x) => Move(duration, x, GetPositionY(), GetPositionZ());
        public DG.Tweening.Tweener Move(double duration, double x, double y) => Move(duration, x, y, GetPositionZ());
        public DG.Tweening.Tweener Move(double duration, double x, double y, double z) => Move(duration, new Vector3((float)x, (float)y, (float)z));
        /// <summary>
        /// SetRelative makes the three values an offset from the position the tween starts from.
        /// </summary>
        public DG.Tweening.Tweener MoveBy(double duration, double x, double y, double z, bool local = true) => transform.DOLocalMove(new Vector3((float)x, (float)y, (float)z), (float)duration).SetRelative();

        /// <summary>
        /// Turns to the angles; fast takes the shortest way, else the angles are followed as given.
        /// </summary>
        public DG.Tweening.Tweener Rotate(double duration, Vector3 rotation, bool fast = false) => transform.DOLocalRotate(rotation, (float)duration, fast ? RotateMode.Fast : RotateMode.FastBeyond360);
        /// <summary>
        /// From 0, a target of 360 on an axis makes a full turn when fast is false, but no turn
        /// when fast is true.
        /// </summary>
        public DG.Tweening.Tweener Rotate(double duration, double x, double y, double z, bool fast = false) => Rotate(duration, new Vector3((float)x, (float)y, (float)z), fast);
        public DG.Tweening.Tweener RotateBy(double duration, double x, double y, double z) => transform.DOLocalRotate(new Vector3((float)x, (float)y, (float)z), (float)duration, RotateMode.LocalAxisAdd);

        public DG.Tweening.Tweener Fade(double duration, double fade) => DOTween.To(() => GetFade(), value => SetFade(value), (float)fade, (float)duration);
        public DG.Tweening.Tweener Color(double duration, Color color) => DOTween.To(() => GetColor(), value => SetColor(value), color, (float)duration);

        public DG.Tweening.Tweener Value(double duration, double from, double to, Action<float> action)
        {
            var value = (float)from;
            return DOTween.To(() => value, current => { value = current; action(current); }, (float)to, (float)duration);
        }

        public DG.Tweening.Tweener Volume(double duration, double volume)
        {
            var source = GetComponentInChildren<AudioSource>();
            return DOTween.To(() => source.volume, value => source.volume = value, (float)volume, (float)duration);
        }

        public void StopTweens() => StopTweens(false, false);

        /// <summary>
        /// Kills the node's sequences (completing them first when asked), and its children's too.
        /// </summary>
        public void StopTweens(bool complete, bool children)
        {
            // A copy is walked because a kill can run the OnKill set in Compose, which removes the
            // sequence from the list.
            foreach (var tween in tweens.ToList()) tween.Kill(complete);
            if (!children) return;
            // GetComponentsInChildren already lists all descendants, inactive ones included, so
            // each is stopped once with children false.
            foreach (var child in GetComponentsInChildren<Node>(true).Where(child => child != this)) child.StopTweens(complete, false);
        }

        public void StopTween(string name, bool complete = false)
        {
            // Ids are compared with Equals, so only a sequence named with that exact string
            // matches, and every match is killed.
            foreach (var tween in tweens.Where(tween => Equals(tween.id, name)).ToList()) tween.Kill(complete);
        }

        /// <summary>
        /// The first tracked sequence with that id that is still active, else null.
        /// </summary>
        public Tween GetTween(string name) => tweens.FirstOrDefault(tween => Equals(tween.id, name) && tween.IsActive());
        #endregion
    }
}
