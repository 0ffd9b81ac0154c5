/*
 * Plays a treasure box opening effect for a SUCCESS_GRADE. Play() raises the frame rate, resets
 * the box, background, back light and particle bursts, then starts PlayCoroutine and the grade's
 * sound effect. The coroutine drops and squashes the box, runs its sprite animation, fades in the
 * back light, fires the grade's particle bursts, then fades out, deactivates the object and calls
 * the wrapped end callback. That callback stops the rotating particles and restores the basic
 * frame rate. superGradeParticles_, built in Awake, maps each grade number to its set of bursts.
 */
using UnityEngine;

using System;
using System.Collections;

using Hashtable = System.Collections.Hashtable;

using Share;

using Gui;

using LitJson;

//宝箱を開ける演出.

namespace Gui
{
public class OpenTreasureBox : MonoBehaviour {
	//=========================================================================================
	// @public
	//=========================================================================================

	//=========================================================================================
	// @private
	//=========================================================================================
    [SerializeField]
    UISprite background_;
    [SerializeField]
    UISpriteAnimation itemAnimation_;
    [SerializeField]
    UISprite backLight_;
    [SerializeField]
    Transform baloon_;
    [SerializeField]
    Transform bombIcon_;
    [SerializeField]
    Transform[] startParticleBombs_;
    [SerializeField]
    Transform[] greatParticleBombs_;
    [SerializeField]
    Transform[] superParticleBombs_;
    [SerializeField]
    ParticleSystem rotateParticle1_;
    [SerializeField]
    ParticleSystem rotateParticle2_;
    [SerializeField]
    ParticleSystem magnetParticle_;

    Transform ootBoxTransform_;

    Vector3 baloonInitialPos_;

    /// <summary>
    /// Burst sets indexed by grade number: 0 start, 1 great, 2 super.
    /// </summary>
    Transform[][] superGradeParticles_;

    /// <summary>
    /// Wraps the caller's callback with the particle and frame rate cleanup; each Play() sets it
    /// anew.
    /// </summary>
    Action endCallback_;

	private void Awake() {
        ootBoxTransform_ = itemAnimation_.transform;

        // The sprite animation stays paused until PlayCoroutine reaches its Play() call.
        itemAnimation_.Pause();

        superGradeParticles_ = new Transform[][]{ startParticleBombs_, greatParticleBombs_, superParticleBombs_ };
        HideAllSuccessGrade();
	}

    public void Play(SUCCESS_GRADE grade, Action endCallback = null)
    {
        FrameRate.Set(FPS.BEST);
        // Activating first lets Awake run on a first use, so superGradeParticles_ exists before
        // HideAllSuccessGrade reads it.
        gameObject.SetActive(true);
        endCallback_ = delegate ()
        {
            rotateParticle1_.Stop();
            rotateParticle2_.Stop();
            FrameRate.Set(FPS.BASIC);

            if (endCallback != null)
            {
                endCallback();
            }
        };

        HideAllSuccessGrade();
        baloonInitialPos_   = Vector3.down * 250;

        itemAnimation_.ResetToBeginning();
        itemAnimation_.Pause();

        // The box starts half a screen height up, e.g. 960 on a 1920-pixel-high screen, and
        // PlayCoroutine drops it to -360.
        ootBoxTransform_.localPosition = Vector3.up * Screen.height * 0.5f;

        // 初期値
        {
            backLight_.alpha        = 0.0f;
            baloon_.localPosition   = baloonInitialPos_;

            bombIcon_.localScale    = Vector3.zero;

            background_.alpha       = 0.0f;
        }

        StartCoroutine(PlayCoroutine(grade));

        PlaySE(grade);
    }

    IEnumerator PlayCoroutine(SUCCESS_GRADE grade)
    {
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(background_.gameObject, 0.3f, 0.5f);

            float backgroundTime    = 0.3f;
            float boxAnimTime       = 0.2f;
            // Ratio of the current frame to the frame count, read before the animation plays and
            // used below as seconds; e.g. frame 3 of 12 gives 0.25.
            float delayTime         = (float)itemAnimation_.frameIndex / (float)itemAnimation_.frames;

            TweenPosition tweenPosition = TweenPosition.Begin(ootBoxTransform_.gameObject, backgroundTime, Vector3.down * 360);
            tweenPosition.method = UITweener.Method.EaseIn;

            {
                TweenScale tweenScale = TweenScale.Begin(bombIcon_.gameObject, backgroundTime, Vector3.one);
                tweenScale.method = UITweener.Method.EaseIn;
            }

            yield return new WaitForSeconds(backgroundTime);


            {
                // Squashes the box to 90% height and back, each half taking 0.1 s, then holds for
                // 0.2 s.
                TweenScale tweenscale = TweenScale.Begin(ootBoxTransform_.gameObject, boxAnimTime * 0.5f, new Vector3(1.0f, 0.9f, 1.0f));
                yield return new WaitForSeconds(boxAnimTime * 0.5f);

                tweenscale = TweenScale.Begin( ootBoxTransform_.gameObject, boxAnimTime * 0.5f, Vector3.one);
                yield return new WaitForSeconds(boxAnimTime * 0.5f);

                yield return new WaitForSeconds(0.2f);
            }

            itemAnimation_.Play();

           
            {
                // Only SUPER emits from the magnet particles; GREAT plays the system at a rate of
                // 0.
                magnetParticle_.emissionRate = (grade == SUCCESS_GRADE.SUPER) ? 100.0f : 0.0f;
            }

            if (grade == SUCCESS_GRADE.GREAT || grade == SUCCESS_GRADE.SUPER)
            {
                magnetParticle_.Play();
            }            
           
            {
                TweenAlpha backLight = TweenAlpha.Begin(backLight_.gameObject, delayTime, 1.0f);
                // Bursts start halfway through the back light fade.
                yield return new WaitForSeconds(delayTime * 0.5f);

                PlaySuccessGrade(grade);
                // Bursts stay on screen for 3 s before the background fades out over 0.3 s.
                yield return new WaitForSeconds(3);

                TweenAlpha balonn = TweenAlpha.Begin(background_.gameObject, 0.3f, 0.0f);
                yield return new WaitForSeconds(0.3f);
                
                gameObject.SetActive(false);

                endCallback_();
            }
        }

        yield break;
    }
	
    private void PlaySuccessGrade(SUCCESS_GRADE grade)
    {
        // A grade number outside 0 to 2 is out of range for the three burst sets.
        Transform[] particleBombs = superGradeParticles_[(int)grade];

        for (int i = 0; i < particleBombs.Length; i++)
        {
            Transform bomb = particleBombs[i];
            bomb.localScale = Vector3.zero;

            bomb.gameObject.SetActive(true);

            TweenScale tweenScale   = TweenScale.Begin(bomb.gameObject, 1.0f, Vector3.one);

            // Staggers the bursts 0.05 s apart, e.g. the fourth waits 0.15 s.
            tweenScale.delay        = 0.05f * i;
            tweenScale.method       = UITweener.Method.EaseOutElastic;
        }

        // Grade 1 and up starts the first rotating system, grade 2 and up the second as well; the
        // end callback stops both.
        if ((int)grade > 0)
        {
            rotateParticle1_.Play();
        }

        if ((int)grade > 1)
        {
            rotateParticle2_.Play();
        }
    }

    private void PlaySE(SUCCESS_GRADE grade)
    {
        string seName = string.Empty;

        switch (grade)
        {
            case SUCCESS_GRADE.NORMAL:      seName = "Grade_Normal";    break;
            case SUCCESS_GRADE.GREAT:       seName = "Grade_Great";     break;
            case SUCCESS_GRADE.SUPER:       seName = "Grade_Super";     break;
            
            // Grades without a case fall back to the normal sound.
            default:                        seName = "Grade_Normal";    break;
        }

        ShareAction.instance.GameAction(ACTION.EXPLORE, seName);
    }

    /// <summary>
    /// Hides every burst of every grade; only PlaySuccessGrade shows them again.
    /// </summary>
    private void HideAllSuccessGrade()
    {
        foreach (Transform[] bombs in superGradeParticles_)
        {
            foreach(Transform bomb in bombs)
            {
                bomb.gameObject.SetActive(false);
            }
        }
    }
}
}
