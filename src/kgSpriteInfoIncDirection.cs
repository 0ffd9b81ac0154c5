/*
 * Defines the serializable SpriteInfo record and an asset that groups SpriteInfo records by motion
 * and direction. MotionInfo.addDirctionInfo finds or creates the DirectionInfo named after the
 * direction enum and appends the sprite to it, rebuilding arrays rather than using lists.
 * genRandomUV gives each sprite one randomized copy of position, scale and UVs per repeat group,
 * taken from sibling frames in sequence. toReverseDirection and toReverseInfo produce the
 * horizontally mirrored direction and sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class SpriteInfo
{
    public int index;

    /// <summary>
    /// Pixel rect in the texture.
    /// </summary>
    public Rect frame;

    public bool rotated;

    public bool trimmed;

    public Rect spriteSourceSize;

    public Vector2 sourceSize;

    public Vector3 localPosition;

    public Vector3 localScale;

    public Vector2[] uv;

    /// <summary>
    /// Filled by genRandomUV with repeatCount entries, one per UV group.
    /// </summary>
    public Vector3[] localPositionRandom;

    public Vector3[] localScaleRandom;

    public Vector2[] uvRandom;
}


public class kgSpriteInfoIncDirection : kgSpriteInfoBase
{
    #region Enums

    public enum Direction_e
    {
        /// <summary>
        /// None is the default value (0) and has no mirrored counterpart.
        /// </summary>
        None,

        TopRight,
        Right,
        BottomRight,
        BottomLeft,
        Left,
        TopLeft,
    }

    #endregion


    #region Member Classes

    [Serializable]
    public class DirectionInfo
    {
        public string directionName;

        public SpriteInfo[] spriteInfos;


        public DirectionInfo()
        {
            // Starts as an empty array so addSpriteInfo can always copy it.
            spriteInfos = new SpriteInfo[0];
        }


        public void addSpriteInfo(SpriteInfo spriteInfo)
        {
            // Copies into a list, appends and converts back, so each add costs a full copy.
            var list = new List<SpriteInfo>(spriteInfos);
            list.Add(spriteInfo);
            spriteInfos = list.ToArray();
        }
    }


    [Serializable]
    public class MotionInfo
    {
        public string name;

        public DirectionInfo[] directionInfos;


        public MotionInfo()
        {
            directionInfos = new DirectionInfo[0];
        }


        public void addDirctionInfo(Direction_e direction, SpriteInfo spriteInfo)
        {
            var dirc = direction;
            var dirList = new List<DirectionInfo>(directionInfos);
            // Directions are matched by enum name, such as "TopRight", so renaming an enum member
            // stops it matching stored names.
            var dirInfo = dirList.FirstOrDefault(info => info.directionName == dirc.ToString());
            if (dirInfo == null) {
                dirInfo = new DirectionInfo();
                dirInfo.directionName = dirc.ToString();
                dirList.Add(dirInfo);
            }
            dirInfo.addSpriteInfo(spriteInfo);
            // DirectionInfo is a class, so an existing entry has already been updated in place;
            // the rebuild matters only when one was added.
            directionInfos = dirList.ToArray();
        }
    }

    #endregion


    #region Members
        
    public MotionInfo[] motionInfos;

    #endregion


    public kgSpriteInfoIncDirection()
    {
        motionInfos = new MotionInfo[0];
    }

    public kgSpriteInfoIncDirection(kgSpriteInfoBase.InputInfo inputInfo) : base (inputInfo)
    {
        motionInfos = new MotionInfo[0];
    }


    protected override void genRandomUV()
    {
        // One array reused for every direction and refilled for each.
        var num = inputInfo.repeatCount;
        var startIndexes = new int[num];

        foreach (MotionInfo motion in motionInfos) {
            foreach (DirectionInfo dir in motion.directionInfos) {

                var socs = dir.spriteInfos.Length;
                for (int k = 0; k < startIndexes.Length; k++) {
                    // One random start per group, shared by all sprites of the direction. With 5
                    // frames and start 3, sprite 4 uses frame (3+4)%5 = 2, so frames stay in
                    // sequence.
                    startIndexes[k] = UnityEngine.Random.Range(0, socs);
                }

                for (int j = 0; j < socs; j++) {
                    var tgtsprinfo = dir.spriteInfos[j];
                    tgtsprinfo.localPositionRandom = new Vector3[num];
                    tgtsprinfo.localScaleRandom = new Vector3[num];
                    tgtsprinfo.uvRandom = new Vector2[4 * num];
                    for (int i = 0; i < num; i++) {
                        var x = startIndexes[i];

                        var yy = (x + j) % socs;
                        var file = dir.spriteInfos[yy];
                        tgtsprinfo.localPositionRandom[i] = file.localPosition;
                        tgtsprinfo.localScaleRandom[i] = file.localScale;
                        // Copies group i of frame yy's UVs, which needs every uv array to hold 4 ×
                        // repeatCount entries, as genSpriteInfo builds them.
                        tgtsprinfo.uvRandom[4 * i + uvIndexer[0]] = file.uv[4 * i + uvIndexer[0]];
                        tgtsprinfo.uvRandom[4 * i + uvIndexer[1]] = file.uv[4 * i + uvIndexer[1]];
                        tgtsprinfo.uvRandom[4 * i + uvIndexer[2]] = file.uv[4 * i + uvIndexer[2]];
                        tgtsprinfo.uvRandom[4 * i + uvIndexer[3]] = file.uv[4 * i + uvIndexer[3]];
                    }
                }
            }
        }
    }

    
    /// <summary>
    /// Mirrors only left and right, keeping the vertical part.
    /// </summary>
    private Direction_e toReverseDirection(Direction_e inputDir)
    {
        // Mirrors only left and right, keeping the vertical part.
        switch (inputDir) {
            case Direction_e.TopRight: return Direction_e.TopLeft;
            case Direction_e.Right:    return Direction_e.Left;
            case Direction_e.BottomRight: return Direction_e.BottomLeft;

            case Direction_e.TopLeft: return Direction_e.TopRight;
            case Direction_e.Left: return Direction_e.Right;
            case Direction_e.BottomLeft: return Direction_e.BottomRight;

            default: break;
        }
        // None, or any value outside the six directions, throws ArgumentException.
        throw new ArgumentException();
    }

    /// <summary>
    /// Copies geometry with x negated; index and the *Random arrays stay at their defaults.
    /// </summary>
    private SpriteInfo toReverseInfo(SpriteInfo info)
    {
        var sp = new SpriteInfo();
        sp.frame = info.frame;
        sp.rotated = info.rotated;
        sp.trimmed = info.trimmed;
        sp.spriteSourceSize = info.spriteSourceSize;
        sp.sourceSize = info.sourceSize;
        var loc = info.localPosition;
        loc.x *= -1;
        sp.localPosition = loc;
        sp.localScale = info.localScale;
        // 0 1 2 3 => 2 3 0 1 with 1 and 3 swapped
        sp.uv = new Vector2[4 * inputInfo.repeatCount];
        foreach (var i in Enumerable.Range(0, inputInfo.repeatCount)) {
            // Under the base slot layout this swaps bottom-left with bottom-right and top-right
            // with top-left, flipping an unrotated image horizontally.
            sp.uv[4 * i + 1] = info.uv[4 * i + 3];
            sp.uv[4 * i + 3] = info.uv[4 * i + 1];
            sp.uv[4 * i + 0] = info.uv[4 * i + 2];
            sp.uv[4 * i + 2] = info.uv[4 * i + 0];
        }
        return sp;
    }
}
