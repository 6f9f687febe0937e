/*
 * Sets up DOTween once at startup and ties it to application pause and resume. While the
 * application is paused, every tween is paused, and all tweens play again on resume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Telretor.Managers
{
    using Tools;
    
    public static class TweensManager
    {       
        public static void Initialize () 
        {
            Subscribe ();

            // Setup DOTween.
            DOTween.Init (recycleAllByDefault: false, useSafeMode:false, logBehaviour:LogBehaviour.ErrorsOnly);
            // Preallocates room for 500 tweeners and 100 sequences, so DOTween does not grow its
            // pools at runtime below those counts.
            DOTween.SetTweensCapacity(tweenersCapacity:500, sequencesCapacity:100);
            // Tweens that set no ease of their own run at constant speed.
            DOTween.defaultEaseType = Ease.Linear;

            DOTween.defaultUpdateType = UpdateType.Normal;
        }

        static void Subscribe ()
        {
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        static void OnApplicationPaused (bool audio)
        {
            DOTween.PauseAll ();
        }

        static void OnApplicationResumed ()
        {
            DOTween.PlayAll ();
        }
    }
}
