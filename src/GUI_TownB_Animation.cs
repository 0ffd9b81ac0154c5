/*
 * Plays a one-second radial effect on the sprites assigned in the Inspector: they are spread
 * evenly around a circle, then spiral inward while shrinking and turning one full revolution. An
 * on-screen Play button starts an iTween value tween from 0 to 1, and iTween calls
 * PlayWeaponCreateUpdate by its string name each frame with the current progress. Distances are
 * scaled by the UIRoot's manual height relative to 360, so the motion keeps its proportions.
 */
using UnityEngine;

public class GUI_TownB_Animation : MonoBehaviour
{
    // UnityでいじるPrivate.
    [SerializeField]
    private UIRoot viewRoot;
    [SerializeField]
    private UISprite[] createEffectResources;
    [SerializeField]
    private Transform[] createEffectTransforms;

    // Privates.
    private float heightToPosMultiply;
    /// <summary>
    /// Reference sizes: the radius starts at 640 units before height scaling, and 360 serves both
    /// as the height divisor and as the degrees turned over the tween.
    /// </summary>
    private float ANIMATION_BASE_WIDTH = 640f;
    private float ANIMATION_BASE_HEIGHT = 360f;
    private float SCALE_BASE = 4f;
    private float SCALE_DEFAULT = 1f;

	// Use this for initialization
	void Awake ()
	{
        // The ratio of ManualHeight to the base height is used as the position multiplier.
        this.heightToPosMultiply = viewRoot.ManualHeight / this.ANIMATION_BASE_HEIGHT;
    }

    private void PlayWeaponCreate()
    {
        // The method name passed as "onupdate" must match PlayWeaponCreateUpdate exactly, because
        // iTween finds the callback by name.
        iTween.ValueTo(this.gameObject, iTween.Hash
        (
            "from", 0f,
            "to", 1f,
            "time", 1f,
            "onupdate", "PlayWeaponCreateUpdate",
            "easetype", iTween.EaseType.easeOutCubic
        ));
    }

    private void PlayWeaponCreateUpdate(float powerRate)
    {
        // Radius shrinks linearly as progress rises, and the angle offset grows to a full 360
        // degrees at progress 1.
        float reRate = this.ANIMATION_BASE_WIDTH - this.ANIMATION_BASE_WIDTH * powerRate;
        float rangeRate = this.ANIMATION_BASE_HEIGHT * powerRate;

        int elementCount = this.createEffectTransforms.Length;

        for (int i = 0; i < this.createEffectTransforms.Length; i++)
        {
            var element = this.createEffectTransforms[i];

            float tx = reRate * this.heightToPosMultiply; // 比率で計算しなおす
            // Example with 4 sprites, progress 0.5 and multiplier 2: reRate is 320, tx is 640,
            // sprite 1's angle is 90 + 180 = 270 degrees, so it sits at about (0, -640).
            float radian = (360f / elementCount * i + rangeRate) * Mathf.PI / 180f;
            float nx = tx * Mathf.Cos(radian);
            float ny = tx * Mathf.Sin(radian);
            // Scale goes from 5 at progress 0 down to 1 at progress 1; at progress 0.5 it is 3.
            float scale = this.SCALE_DEFAULT + this.SCALE_BASE - this.SCALE_BASE * powerRate;

            element.localScale = new Vector3(scale, scale, 1.0f);
            element.localPosition = new Vector3(nx, ny, 0);
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 100, 30), "Play"))
        {
            this.PlayWeaponCreate();
        }
    }

    /// <summary>
    /// Inspectorで変更されたらキャッシュ.
    /// </summary>
    void OnValidate()
    {
        // Rebuilds the transform cache whenever the sprite list changes in the Inspector, keeping
        // both arrays the same length.
        this.createEffectTransforms = new Transform[this.createEffectResources.Length];
        for (int i = 0; i < this.createEffectTransforms.Length; i++)
        {
            this.createEffectTransforms[i] = this.createEffectResources[i].transform;
        }
    }
}
