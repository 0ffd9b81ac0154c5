/*
 * Turns sprite-sheet data, held as nested Dictionary<string, object> entries with frame, rotated,
 * trimmed, spriteSourceSize and sourceSize keys, into SpriteInfo records with local position,
 * scale and UV quads. setMetaInfo must run before genSpriteInfo, because it stores the texture
 * size the UVs are divided by. inputInfo must also be set, via the InputInfo constructor or the
 * property. Subclasses can override genRandomUV and createScriptableObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class kgSpriteInfoBase : ScriptableObject
{
    /// <summary>
    /// unitSize scales positions, repeatCount sets how many four-corner UV groups each sprite gets,
    /// padding is subtracted from each side of the source size, offset shifts the position, and
    /// pivot is a 0–1 fraction of the sprite.
    /// </summary>
    public class InputInfo
    {
        #region Accessor

        public float unitSize { get; set; }

        public int repeatCount { get; set; }

        public int padding { get; set; }

        public Vector2 offset { get; set; }

        public Vector2 pivot { get; set; }

        #endregion
    }

    #region Members

    InputInfo _inputInfo;

    public float scale = 1.0f;

    /// <summary>
    /// Maps corner order to the slot in each group of four. An unrotated sprite ends with slot 0
    /// bottom-left, 1 top-right, 2 bottom-right and 3 top-left.
    /// </summary>
    protected static readonly int[] uvIndexer = { 0, 2, 1, 3 };

    /// <summary>
    /// Stays zero until setMetaInfo sets it; genSpriteInfo divides the UVs by it.
    /// </summary>
    Vector2 textureSize = Vector2.zero;

    #endregion


    #region Accessor

    public InputInfo inputInfo
    {
        get { return _inputInfo; }
        set { _inputInfo = value; }
    }

    #endregion


    #region Constructor
	
    public kgSpriteInfoBase()
	{
    }

    public kgSpriteInfoBase(InputInfo info)
    {
        inputInfo = info;
        // NotEditable stops the asset being edited in the Inspector.
        hideFlags = HideFlags.NotEditable;
    }

    #endregion


    #region Methods

    public virtual void setMetaInfo(Dictionary<string, object> dic)
    {
        // A missing "scale" or "size" key, or a missing "w"/"h" under size, throws
        // KeyNotFoundException.
        scale = Convert.ToSingle(dic["scale"]);
        var sizeDic = dic["size"] as Dictionary<string, object>;
        textureSize = dic2Vector2(sizeDic);
    }

    public virtual void createScriptableObject
        (Dictionary<string, object> list, string filename)
    {
        // The base version only checks its arguments, throwing ArgumentNullException if either is
        // null.
        if (list == null || filename == null) {
            throw new ArgumentNullException();
        }
    }

    public virtual SpriteInfo genSpriteInfo(string spriteName, Dictionary<string, object> spriteData)
    {
        var si = new SpriteInfo();
        var frDic = spriteData["frame"] as Dictionary<string, object>;
        si.frame = dic2Rect(frDic);

        si.rotated = Convert.ToBoolean(spriteData["rotated"]);

        si.trimmed = Convert.ToBoolean(spriteData["trimmed"]);

        var spScrDic = spriteData["spriteSourceSize"] as Dictionary<string, object>;
        si.spriteSourceSize = dic2Rect(spScrDic);

        var soScrDic = spriteData["sourceSize"] as Dictionary<string, object>;
        si.sourceSize = dic2Vector2(soScrDic);

        var spr = si.spriteSourceSize;
        var index = inputInfo.padding;
        // Padding comes off both sides: sourceSize 100 with padding 5 gives 90.
        var plSizX = si.sourceSize.x - index * 2;
        var plSizY = si.sourceSize.y - index * 2;
        var orgSizX = si.sourceSize.x;
        var orgSizY = si.sourceSize.y;
        var unitNorm = inputInfo.unitSize;
        var suryo = inputInfo.offset;
        var ipoint = inputInfo.pivot;
        // Moves the trimmed rect's pivot point to the untrimmed frame's pivot, in units. For
        // example, spr.x 10, width 60, sourceSize 100, pivot 0.5, padding 0 and unitSize 1 give
        // (10+30-50)/100 = -0.1, so localPosition.x is -0.1 plus offset.x.
        var iArea = (spr.x + spr.width * ipoint.x - orgSizX * ipoint.x) / plSizX * unitNorm + suryo.x;
        // The result is negated for localPosition.y, matching the top-down y of the source data.
        // Because offset.y is subtracted before the negation, it ends up added, as offset.x is.
        var iBtmHgt = (spr.y + spr.height * ipoint.y - orgSizY * ipoint.y) / plSizY * unitNorm - suryo.y;
        si.localPosition = new Vector3(iArea, -iBtmHgt, 0);

        // Scale is the trimmed size over the padded size: a width of 60 over 100 gives 0.6.
        var restX = spr.width / plSizX;
        var restY = spr.height / plSizY;
        si.localScale = new Vector3(restX, restY, 1);

        var relTex = si.frame;
        // For a rotated frame, the region in the texture is frame.height wide and frame.width
        // tall.
        if (si.rotated) {
            relTex.width = si.frame.height;
            relTex.height = si.frame.width;
        }
        // Converts top-origin pixel y to bottom-origin UV: with a texture 256 tall, y 10 and
        // height 20 become 226, then 226/256.
        relTex.y = textureSize.y - relTex.y - relTex.height;
        relTex.x /= textureSize.x;
        relTex.y /= textureSize.y;
        relTex.width /= textureSize.x;
        relTex.height /= textureSize.y;

        // Every group gets the same UVs; a repeatCount of 0 gives an empty array.
        var num = inputInfo.repeatCount;
        var uv = new Vector2[4 * num];
        foreach (var i in Enumerable.Range(0, num)) {
            // A rotated frame's corners are shifted by one position, turning the image a quarter
            // turn back upright.
            if (si.rotated) {
                uv[4 * i + uvIndexer[0]] = new Vector2(relTex.x, relTex.y + relTex.height);
                uv[4 * i + uvIndexer[1]] = new Vector2(relTex.x, relTex.y);
                uv[4 * i + uvIndexer[2]] = new Vector2(relTex.x + relTex.width, relTex.y);
                uv[4 * i + uvIndexer[3]] = new Vector2(relTex.x + relTex.width, relTex.y + relTex.height);
            } else {
                uv[4 * i + uvIndexer[0]] = new Vector2(relTex.x, relTex.y);
                uv[4 * i + uvIndexer[1]] = new Vector2(relTex.x + relTex.width, relTex.y);
                uv[4 * i + uvIndexer[2]] = new Vector2(relTex.x + relTex.width, relTex.y + relTex.height);
                uv[4 * i + uvIndexer[3]] = new Vector2(relTex.x, relTex.y + relTex.height);
            }
        }
        si.uv = uv;
        return si;
    }

    /// <summary>
    /// The base class generates nothing; kgSpriteInfoIncDirection fills the *Random fields of
    /// SpriteInfo.
    /// </summary>
    protected virtual void genRandomUV()
    {
    }

    /// <summary>
    /// Returns 0..suryo-1 rotated to begin at a random start: suryo 4 and start 2 give [2, 3, 0,
    /// 1].
    /// </summary>
    protected int[] genRandomStartIndexes(int suryo)
    {
        var start = UnityEngine.Random.Range(0, suryo);
        var list = new List<int>(Enumerable.Range(start, suryo - start));
        list.AddRange(Enumerable.Range(0, start));
        return list.ToArray();
    }

    #endregion


    #region Utils

    /// <summary>
    /// Reads the "w" and "h" keys as x and y.
    /// </summary>
    Vector2 dic2Vector2(Dictionary<string, object> dic)
    {
        var x = Convert.ToSingle(dic["w"]);
        var y = Convert.ToSingle(dic["h"]);
        return new Vector2(x, y);
    }

    Rect dic2Rect(Dictionary<string, object> dic)
    {
        var x = Convert.ToSingle(dic["x"]);
        var y = Convert.ToSingle(dic["y"]);
        var w = Convert.ToSingle(dic["w"]);
        var h = Convert.ToSingle(dic["h"]);
        return new Rect(x, y, w, h);
    }

    #endregion
}
