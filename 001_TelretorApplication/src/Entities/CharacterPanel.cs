/*
 * Drives a character's floating emotion cloud and its competition place label. ShowEmotion picks a
 * random sprite for the emotion, raises the matching event and pops the cloud in with a scale
 * tween. HideSmile either shrinks the cloud out or removes it at once, and both paths reset it to
 * position (0, 0.15, 0). During the Game state, Update turns the panel to the camera's rotation
 * and scales it with camera distance. Start must run before Update or ShowLoseSmile, because it
 * caches the camera transform both of them read.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class CharacterPanel : Node
    {
        public enum Emotion
        {
            Happy,
            Angry
        }


        public Sprite[] happySprites;
        public Sprite[] angrySprites;

        public AnimationCurve showAnimationCurve;
        public AnimationCurve hideAnimationCurve;

        public bool showCompetitionPlace = false;
        public TextMesh textMesh;
        public Text placeText;
        public SpriteRenderer emotionSprite;
        public Node cloudParent;
        public Node scalerParent;

        /// <summary>
        /// Main camera transform, cached in Start; null until Start has run.
        /// </summary>
        protected Transform cameraTransform;

        /// <summary>
        /// Last emotion shown, which ShowEmotion uses to skip repeating the same emotion while the
        /// cloud is still active.
        /// </summary>
        protected Emotion currentEmotion;


        protected override void Start()
        {
            base.Start();

            var camera = (CameraManager.camera as MainCamera);
            cameraTransform = camera.component.transform;

            // The place label starts hidden; EnablePlaceText brings it back only when
            // showCompetitionPlace is set.
            DisablePlaceText();

            // Disables the ShadowCaster pass on the shared material, so every renderer using that
            // material is affected, not only this label.
            placeText.GetComponent<Renderer>()
                        .sharedMaterial
                        .SetShaderPassEnabled("ShadowCaster", false);
        }
        public void ShowAndHideEmotion(Emotion emotion, float time = 1f)
        {
            ShowEmotion(emotion);

            cloudParent.Sequence(
                cloudParent.Delay(time, () =>
                {
                    HideSmile();
                })
            );
        }
        public void ShowEmotion(Emotion emotion)
        {
            // Asking again for the emotion already on screen does nothing, so neither the sprite
            // nor the event repeats; a different emotion, or an inactive cloud, goes through.
            if (cloudParent.isActiveAndEnabled && currentEmotion == emotion)
                return;

            currentEmotion = emotion;
            var selfCharacter = GetComponentInParent<Character>();

            switch (emotion)
            {
                case Emotion.Happy:
                    {
                        // The chosen index is sent with the event so listeners know which sprite
                        // was shown.
                        var randomIndex = Math.Random(0, happySprites.Length - 1);
                        emotionSprite.sprite = happySprites[randomIndex];

                        Events.OnCharacterHappySmileShowed(selfCharacter, randomIndex);
                    }
                    break;
                case Emotion.Angry:
                    {
                        var randomIndex = Math.Random(0, angrySprites.Length - 1);
                        emotionSprite.sprite = angrySprites[randomIndex];

                        Events.OnCharacterAngrySmileShowed(selfCharacter, randomIndex);
                    }
                    break;
            }

            ShowSmileAnimation();
        }
        public void SetPlace(int place)
        {
            // Place is zero-based: place 0 becomes "1" followed by the suffix Math.Position
            // returns for 1.
            var placeString = (place + 1).ToString() + Math.Position(place + 1);

            // Only a changed label is rewritten and pulsed, so repeated calls with the same place
            // trigger no animation.
            if(!placeText.GetText().Equals(placeString))
            {
                placeText.SetText(placeString);

                // overriding current tweens
                placeText.StopTweens();
                // Pulse up to scale 1.2 over 0.1 s with OutSine, then back to 1 over 0.2 s with
                // InSine.
                placeText.Sequence(
                    placeText.Scale(0.1f, 1.2f).SetEase(Ease.OutSine),
                    placeText.Scale(0.2f, 1).SetEase(Ease.InSine)
                );
            }
        }
        public void EnablePlaceText()
        {
            if (!showCompetitionPlace)
                return;

            // If the label is already showing, returning here avoids restarting its grow-in tween.
            if (placeText.isActiveAndEnabled)
                return;

            // Recreated at scale 0, then grown to 1 over 0.3 s with an OutBack overshoot.
            placeText.Create();
            placeText.SetScale(0);
            placeText.Sequence(
                placeText.Scale(0.3f, 1).SetEase(Ease.OutBack)
            );
        }
        public void DisablePlaceText()
        {
            placeText.Destroy();
        }
        public void HideSmile(bool instant = false)
        {
            // The instant path skips the tween but applies the same destroy-and-reset that the
            // hide animation runs when it finishes.
            if (instant)
            {
                cloudParent.Destroy();
                cloudParent.SetPosition(0, 0.15f, 0);
                return;
            }

            HideSmileAnimation();
        }
        public void ShowLoseSmile()
        {
            // Faces the camera once here, because Update only turns the panel during the Game
            // state.
            transform.rotation = cameraTransform.rotation;

            // Shrinks the panel and moves the cloud down and toward -Z, then shows an angry
            // emotion that hides after 1 s.
            scalerParent.SetScale(0.55f);
            cloudParent.SetPosition(0, -0.5f, -0.5f);

            ShowAndHideEmotion(Emotion.Angry, 1f);
        }


        private void ShowSmileAnimation()
        {
            // Scale is zeroed before Create so the cloud grows from nothing; StopTweens clears any
            // running hide sequence before the new grow-in starts.
            cloudParent.SetScale(0);
            cloudParent.Create();
            cloudParent.StopTweens();

            cloudParent.Sequence(
                cloudParent.Scale(0.5f, 1).SetEase(showAnimationCurve)
            );
        }
        private void HideSmileAnimation()
        {
            // Stops any grow-in first so two scale tweens do not overlap; when the shrink ends,
            // the cloud is destroyed and its position reset for the next show.
            cloudParent.StopTweens();

            cloudParent.Sequence(
                cloudParent.Scale(0.3f, 0).SetEase(hideAnimationCurve),
                cloudParent.Finish(() =>
                {
                    cloudParent.Destroy();
                    cloudParent.SetPosition(0, 0.15f, 0);
                })
            );
        }
        protected void Update()
        {
            if (StatesManager.currentState == StatesManager.State.Game)
            {
                transform.rotation = cameraTransform.rotation;

                // Squared distance over squared threshold gives t, and Lerp clamps t to 0..1. For
                // example, with a threshold of 10 and the cloud 5 units away, t is 25/100 = 0.25
                // and the scale is 0.8 + 0.25 * 1.2 = 1.1; at 10 units or more the scale is 2.
                // Because the values are squared, the scale does not grow linearly with distance.
                var sqrDistanceFromCamera = Vector3.SqrMagnitude(cloudParent.transform.position - cameraTransform.position);
                var maxSqrDistance = Mathf.Pow(SettingsManager.application.smilesDistanceToPlayerNeeded, 2);
                var newScale = Mathf.Lerp(0.8f, 2, sqrDistanceFromCamera / maxSqrDistance);

                scalerParent.SetScale(newScale);
            }
        }
    }
}
