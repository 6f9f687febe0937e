/*
 * Turns Unity pointer events on a UI object into sprite swaps, scale animations, a press offset
 * for child content and UnityEvent callbacks. Each IPointer handler first checks its gating flags,
 * then calls a protected virtual core that raises the matching UnityEvent and runs its Sprites and
 * Scale helpers. Down, up and click also notify the shared Events class unless
 * disableStaticHandlers is set. The active flag is set on down and cleared on up; it gates enter
 * and exit, and while it is set Update raises pointerMove every frame. The interactable flag is
 * changed through EnableInteractions, DisableInteractions or SetInteractions; it blocks every
 * handler's effects and swaps in the onEnabled or onDisabled sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using System;
using DG.Tweening;

namespace Telretor.Entities
{
    using Managers;
    using Tools;
    using Audio;

    // Common button class.
    public class Button : Node, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        #region Structures

            /// <summary>
            /// A null entry leaves the current sprite alone, except on exit and up, which fall back
            /// to onEnabled when that is set.
            /// </summary>
            [System.Serializable]
            public struct ButtonSprites
            {
                public Sprite   onPointerEnter;
                public Sprite   onPointerExit;
                public Sprite   onPointerDown;
                public Sprite   onPointerUp;
                public Sprite   onPointerClick;
                public Sprite   onSelect;
                public Sprite   onDisabled;
                public Sprite   onEnabled;
            }

            /// <summary>
            /// Holds one animation per event. A default entry has scale 0, and the matching Scale
            /// method skips it, so only events given a nonzero scale animate.
            /// </summary>
            [System.Serializable]
            public struct ButtonScale
            {
                public ButtonScaleParameter onPointerEnter;
                public ButtonScaleParameter onPointerExit;
                public ButtonScaleParameter onPointerDown;
                public ButtonScaleParameter onPointerUp;
                public ButtonScaleParameter onPointerClick;
                public ButtonScaleParameter onSelect;
            }

            /// <summary>
            /// Both values go to Scale with time first and scale second. A scale of exactly 0 means
            /// the event has no animation.
            /// </summary>
            [System.Serializable]
            public struct ButtonScaleParameter
            {
                public double   scale;
                public double   time;
            }

        #endregion

        #region Members

            [Tooltip("If toggled, then handlers which subscribed as to default button will not react to static events")]
            public                      bool        disableStaticHandlers;

            [HideInInspector]
            public                      bool        useCustomSounds;
            [HideInInspector]
            public                      Audio.Reference  pointerDownSound;
            [HideInInspector]
            public                      Audio.Reference  pointerUpSound;
            [HideInInspector]
            public                      Audio.Reference  pointerClickSound;
            /// <summary>
            /// Set from pointer down until pointer up, even on a non-interactable button. Enter,
            /// exit and the per-frame OnMove in Update act only while it is set.
            /// </summary>
            protected                   bool        active;

            [Header ("Button references")]
            public                      ButtonSprites   buttonSprites;
            public                      ButtonScale     buttonScale;
            [Header ("Button events")]
            public                      UnityEvent      pointerClick;
            public                      UnityEvent      pointerUp;
            public                      UnityEvent      pointerDown;
            public                      UnityEvent      pointerMove;

            [Header ("Button settings")]
            protected                   bool        interactable            = true;
                                        /// <summary>
                                        /// Tells whether contentOffset is currently added to the
                                        /// children's local positions, so the offset is applied at
                                        /// most once and removed at most once.
                                        /// </summary>
                                        bool        isContentMoved;
            [SerializeField]
            protected                   Vector3     contentOffset;
            [SerializeField]
            protected                   bool        isDependentContent      = true;

        #endregion
        
        #region Custom methods
        
            /// <summary>
            /// Stores the sprite as onEnabled, so that exit, up and re-enabling all restore it
            /// later. It then applies the sprite through the first Node component on this object.
            /// </summary>
            public void SetSprite(Sprite sprite)
            {
                buttonSprites.onEnabled = sprite;
                GetComponent<Node>().SetSprite(sprite);
            }

            /// <summary>
            /// Losing focus mid-press can leave the standard Unity button in its pressed or
            /// highlighted look. Turning it off and on again makes it drop that state; without a
            /// UI.Button component nothing happens.
            /// </summary>
            void OnApplicationFocus(bool focus) 
            {
                if (!focus) 
                {
                    var button = GetComponent<UnityEngine.UI.Button>();
                    if(button != null)
                    {
                        button.enabled = false;
                        button.enabled = true;
                    }
                }
            }
            
        #endregion

        #region Cycle methods

            /// <summary>
            /// A new button starts unpressed, so enter and exit events are ignored until the first
            /// pointer down.
            /// </summary>
            protected override void OnCreate ()
            {   
                base.OnCreate ();

                active = false;
            }
            
            /// <summary>
            /// Only forwards to Node.
            /// </summary>
            protected override void OnDestroy ()
            {
                base.OnDestroy ();
            }

        #endregion

        #region Event handlers

            // Called when the mouse pointer is over the GUI element.
            public void OnPointerEnter (PointerEventData e)
            {
                // Enter counts only during a press, meaning the pointer has come back onto the
                // button while still held. Plain hovering does nothing.
                if (!active)
                {
                    return;
                }

                if (!interactable)
                {
                    return;
                }

                OnPointerEnter ();
            }
    
            // Called when the mouse is not any longer over the GUI element.
            public void OnPointerExit (PointerEventData e)
            {
                // Exit also counts only during a press. Dragging off a held button takes back the
                // content offset in OnPointerExit.
                if (!active)
                {
                    return;
                }

                if (!interactable)
                {
                    return;
                }
                
                OnPointerExit ();
            }
    
            // Called on the frame when a mouse button is pressed down over the GUI element.
            public void OnPointerDown (PointerEventData e)
            {
                // active is set before the interactable check so the press is tracked on a
                // disabled button too, and the matching up clears it.
                active = true;
                if (!interactable)
                {
                    return;
                }
                
                OnPointerDown ();

                if (!disableStaticHandlers)
                {
                    Events.OnButtonDown();
                }
            }
    
            // Called on the frame when a mouse button is released over the GUI element.
            public void OnPointerUp (PointerEventData e)
            {
                // Cleared before the interactable check for the same reason, which stops Update
                // from calling OnMove.
                active = false;
                if (!interactable)
                {
                    return;
                }
                
                OnPointerUp ();

                if (!disableStaticHandlers)
                {
                    Events.OnButtonUp();
                }
            }
    
            // Called on the frame when a mouse button is pressed and released over the GUI element.
            public void OnPointerClick (PointerEventData e)
            {
                // Not gated on active. The event system sends click after up, and by then up has
                // already cleared active.
                if (!interactable)
                {
                    return;
                }
                
                OnPointerClick ();

                if (!disableStaticHandlers)
                {
                    Events.OnButtonClicked();
                }
            }

            /// <summary>
            /// Update calls this each frame while the button is held, so pointerMove fires once per
            /// frame during a press whether or not the pointer moves.
            /// </summary>
            public void OnMove ()
            {
                if (!interactable)
                {
                    return;
                }
                
                OnPointerMove ();
            }
    
            // Called by the system when the GUI element is selected.
            public void OnSelect (BaseEventData e)
            {
                // The OnSelect core does nothing, so selection has no visible effect unless a
                // subclass overrides it.
                if(!interactable) return;

                OnSelect ();
            }

            /// <summary>
            /// Runs the sprite swap and then the scale animation. Enter raises no UnityEvent.
            /// </summary>
            protected virtual void OnPointerEnter ()
            {
                OnPointerEnterSprites   ();
                OnPointerEnterScale     ();
            }
                    
            /// <summary>
            /// After the sprite and scale, removes the content offset if a press applied it. The
            /// flag reset keeps the later pointer up from subtracting it a second time.
            /// </summary>
            protected virtual void OnPointerExit ()
            {   
                OnPointerExitSprites    ();
                OnPointerExitScale      ();

                if(isDependentContent)
                {
                    if(isContentMoved) 
                    {
                        MoveContent(-contentOffset);
                        isContentMoved = false;
                    }
                }
            }
            
            /// <summary>
            /// pointerDown listeners run before the sprite, scale and content changes.
            /// </summary>
            protected virtual void OnPointerDown ()
            {
                if (pointerDown != null)
                {
                    pointerDown.Invoke ();
                }

                OnPointerDownSprites   ();
                OnPointerDownScale     ();

                // The offset is added only while it is not applied, so a release that skipped its
                // removal does not move the content twice.
                if(isDependentContent && !isContentMoved)
                {
                    MoveContent(contentOffset);
                    isContentMoved = true;
                }
            }

            /// <summary>
            /// Iterating a Transform visits only its direct children, so deeper descendants move
            /// along with their parents. The button's own transform does not move.
            /// </summary>
            void MoveContent(Vector3 offset)
            {
                foreach (Transform child in transform)
                {                   
                    Vector3 childPos = child.localPosition;
                    childPos += offset;
                    child.localPosition = childPos;
                }
            }
            
            /// <summary>
            /// pointerUp listeners run first. If the pointer already left during the press,
            /// isContentMoved is false and the content stays where exit put it.
            /// </summary>
            protected virtual void OnPointerUp ()
            {
                if (pointerUp != null)
                {
                    pointerUp.Invoke ();
                }

                OnPointerUpSprites   ();
                OnPointerUpScale     ();

                if(isDependentContent)
                {
                    if(isContentMoved) 
                    {
                        MoveContent(-contentOffset);
                        isContentMoved = false;
                    }
                }
            }
            
            /// <summary>
            /// pointerClick listeners run before the click sprite and scale, which override
            /// whatever the up handler just set.
            /// </summary>
            protected virtual void OnPointerClick ()
            {
                if (pointerClick != null)
                {
                    pointerClick.Invoke ();
                }

                OnPointerClickSprites   ();
                OnPointerClickScale     ();
            }

            protected virtual void OnPointerMove ()
            {
                if (pointerMove != null)
                {
                    pointerMove.Invoke ();
                }
            }
            
            /// <summary>
            /// Empty in this class.
            /// </summary>
            protected virtual void OnSelect ()
            {
            }
            
            /// <summary>
            /// base.SetSprite changes the shown sprite without touching onEnabled, so hover, press
            /// and click sprites never become the resting sprite.
            /// </summary>
            protected virtual void OnPointerEnterSprites ()
            {
                if (buttonSprites.onPointerEnter != null)
                {
                    base.SetSprite (buttonSprites.onPointerEnter);
                }
            }
            
            protected virtual void OnPointerExitSprites ()
            {
                // With no exit sprite, the button goes back to onEnabled, which is the last sprite
                // that a caller passed to SetSprite.
                if (buttonSprites.onPointerExit != null)
                {
                    base.SetSprite (buttonSprites.onPointerExit);
                }
                else if (buttonSprites.onEnabled != null)
                {
                    SetSprite (buttonSprites.onEnabled);
                }
            }
            
            /// <summary>
            /// With no down sprite, the current sprite stays shown for the whole press.
            /// </summary>
            protected virtual void OnPointerDownSprites ()
            {
                if (buttonSprites.onPointerDown != null)
                {
                    base.SetSprite (buttonSprites.onPointerDown);
                }
            }
            
            /// <summary>
            /// Unlike down, up falls back to onEnabled, so a press sprite is undone on release even
            /// if no up sprite is set.
            /// </summary>
            protected virtual void OnPointerUpSprites ()
            {
                if (buttonSprites.onPointerUp != null)
                {
                    base.SetSprite (buttonSprites.onPointerUp);
                }
                else if (buttonSprites.onEnabled != null)
                {
                    SetSprite (buttonSprites.onEnabled);
                }
            }
            
            /// <summary>
            /// With no click sprite, the sprite chosen by up stays.
            /// </summary>
            protected virtual void OnPointerClickSprites ()
            {
                if (buttonSprites.onPointerClick != null)
                {
                    base.SetSprite (buttonSprites.onPointerClick);
                }
            }
            
            protected virtual void OnSelectSprites ()
            {
                if (buttonSprites.onSelect != null)
                {
                    base.SetSprite (buttonSprites.onSelect);
                }
            }
            
            /// <summary>
            /// Every scale animation uses the name button.animation. Each helper stops the running
            /// one with complete set to false, then starts its own sequence, so a press during an
            /// enter animation takes over from it.
            /// </summary>
            protected virtual void OnPointerEnterScale ()
            {   
                if (buttonScale.onPointerEnter.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onPointerEnter.time, buttonScale.onPointerEnter.scale), 
                        Name  ("button.animation")
                    );
                }
            }
            
            /// <summary>
            /// Same pattern with the exit parameters; scale 0 leaves any running animation alone.
            /// </summary>
            protected virtual void OnPointerExitScale ()
            {   
                if (buttonScale.onPointerExit.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onPointerExit.time, buttonScale.onPointerExit.scale), 
                        Name  ("button.animation")
                    );
                }
            }
            
            /// <summary>
            /// Press animation. For example, scale 0.9 with time 0.1 passes 0.1 and 0.9 to Scale.
            /// </summary>
            protected virtual void OnPointerDownScale ()
            {   
                if (buttonScale.onPointerDown.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onPointerDown.time, buttonScale.onPointerDown.scale), 
                        Name  ("button.animation")
                    );
                }
            }
            
            /// <summary>
            /// Release animation, often set back toward the resting size.
            /// </summary>
            protected virtual void OnPointerUpScale ()
            {   
                if (buttonScale.onPointerUp.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onPointerUp.time, buttonScale.onPointerUp.scale), 
                        Name  ("button.animation")
                    );
                }
            }
            
            /// <summary>
            /// Click arrives after up, so its animation cuts off the one up started.
            /// </summary>
            protected virtual void OnPointerClickScale ()
            {   
                if (buttonScale.onPointerClick.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onPointerClick.time, buttonScale.onPointerClick.scale), 
                        Name  ("button.animation")
                    );
                }
            }
            
            /// <summary>
            /// Same pattern for selection.
            /// </summary>
            protected virtual void OnSelectScale ()
            {   
                if (buttonScale.onSelect.scale != 0)
                {
                    StopTween ("button.animation", complete:false);

                    Sequence (
                        Scale (buttonScale.onSelect.time, buttonScale.onSelect.scale), 
                        Name  ("button.animation")
                    );
                }
            }

            /// <summary>
            /// Here Button resolves to this class, not the UnityEngine.UI one, so this sets the
            /// interactable field on the first such component on the object.
            /// </summary>
            protected virtual void OnInteractionsEnable()
            {
                if (buttonSprites.onEnabled != null)
                {
                    SetSprite (buttonSprites.onEnabled);
                }

                if (GetComponent<Button>() != null)
                {
                    GetComponent<Button>().interactable = true;
                }
            }

            /// <summary>
            /// Uses base.SetSprite so that onEnabled keeps the resting sprite to restore on
            /// re-enable.
            /// </summary>
            protected virtual void OnInteractionsDisable()
            {
                if (buttonSprites.onDisabled != null)
                {
                    base.SetSprite (buttonSprites.onDisabled);
                }

                if (GetComponent<Button>() != null)
                {
                    GetComponent<Button>().interactable = false;
                }
            }

            /// <summary>
            /// The flag is set before the hook, so overrides of OnInteractionsEnable see the new
            /// value.
            /// </summary>
            public virtual void EnableInteractions()
            {
                interactable = true;
                OnInteractionsEnable();
            }

            public virtual void DisableInteractions()
            {
                interactable = false;
                OnInteractionsDisable();
            }

            /// <summary>
            /// Calls the enable or disable hook even when the value did not change, so sprites are
            /// reapplied.
            /// </summary>
            public virtual void SetInteractions(bool interactable)
            {
                this.interactable = interactable;
                if(this.interactable) OnInteractionsEnable();
                else OnInteractionsDisable();
            }

            public virtual bool IsInteractable()
            {
                return interactable;
            }
            
        #endregion
        
        /// <summary>
        /// The per-frame link between a held press and pointerMove. It checks active only, and
        /// OnMove applies the interactable check.
        /// </summary>
        protected virtual void Update()
        {
            if (active)
            {
                OnMove();
            }
        }
    }
}
