/*
 * Keeps the quest data and visibility of one world-map point. Visibility is shown by setting its
 * scale to one or zero, either at once or with a 0.4 s tween. Set with animation hides the point,
 * then on finish updates the sprite and shows it again; null data leaves it hidden. mVisible
 * changes as soon as Show or Hide is called, before any tween ends, so repeated calls see the new
 * state.
 */
using UnityEngine;using System;

/// <summary>
/// ポイントモジュール.
/// 表示非表示、データの管理だけ.
/// </summary>
public class GUI_TownB_WordMapPoint : MonoBehaviour
{
    [SerializeField] private UISprite mSprite;
    [SerializeField] private Transform mSelfTransform;

    public	bool			isExtra;

    private Share.QuestData mData;
    private bool mVisible = true;

    public	UISprite sprite{ get{ return this.mSprite; } }
    public	Share.QuestData data{ get{ return this.mData; } }

    private void Awake()
    {
        if (this.mSprite == null) this.mSprite = this.GetComponent<UISprite>();
        if (this.mSelfTransform == null) this.mSelfTransform = this.transform;
    }

    public void SetDefault(Share.QuestData data)
    {
        this.mData = data;
        this.mSelfTransform.localScale = Vector3.one;
        this.mVisible = true;
        UpdateSprite();
    }

    public void Set(Share.QuestData data, bool animation = false)
    {
        // Same data while hidden does not return here, so the point can be shown again.
        if (mData == data && mVisible)
        {
            return;
        }
        mData = data;
        if (animation)
        {
            // With null data no end action is set, so the point stays hidden and its sprite keeps
            // the old name.
            Action end = null;
            if (data != null)
            {
                end = delegate()
                {
                    UpdateSprite();
                    this.Show(animation, null);
                };
            }
            this.Hide(animation, end);
        }
        else
        {
            this.UpdateSprite();
        }
    }

    public void Show(bool animation = false, Action end = null)
    {
        // Already visible: end runs at once, so chained callers still continue.
        if (this.mVisible)
        {
            if (end != null) end();
            return;
        }
        this.mVisible = true;
        if (animation)
        {
            this.AnimVisible(end);
        }
        else
        {
            this.mSelfTransform.localScale = Vector3.one;
            if (end != null) end();
        }
    }

    public void Hide(bool animation = false, Action end = null)
    {
        if (!this.mVisible)
        {
            if (end != null) end();
            return;
        }
        this.mVisible = false;
        if (animation)
        {
            this.AnimVisible(end);
        }
        else
        {
            this.mSelfTransform.localScale = Vector3.zero;
            if (end != null) end();
        }
    }

    private void UpdateSprite()
    {
        // Null data gives the sprite name "none".
        this.mSprite.spriteName = this.mData != null ? GUI_SpriteName.Instance.GetWorldIconType(this.mData.worldType) : "none";
    }

    private void AnimVisible(Action end = null)
    {
        // mVisible has already been flipped by Show or Hide, so this is the target scale;
        // EventDelegate.Set replaces any earlier finish handler.
        Vector3 scale = this.mVisible ? Vector3.one : Vector3.zero;

        var anim = TweenScale.Begin(this.gameObject, 0.4f, scale);
        anim.method = this.mVisible ? UITweener.Method.BounceIn : UITweener.Method.EaseIn;
        EventDelegate.Set(anim.onFinished, () =>
        {
            if (end != null) end();
        });
    }
}
