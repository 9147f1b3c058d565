/*
 * Enums for level content: bit flags marking a block's walls, ramps, obstacles and bonuses, plus
 * identifiers for worlds, environments and objects.
 */
using UnityEngine;

namespace TorroVex
{
    /// <summary>
    /// Each member is a single distinct bit, from 1 up to 1 &lt;&lt; 16, so values combine with |
    /// and are tested with &amp;. No member is named for 0.
    /// </summary>
    [System.Flags]
    public enum StrawberryBlockFlags
    {
        Relax = 1,
        BeginWallLeft = 1 << 1,
        BeginWallCenter = 1 << 2,
        BeginWallRight = 1 << 3,
        EndWallLeft = 1 << 4,
        EndWallCenter = 1 << 5,
        EndWallRight = 1 << 6,
        ObstacleOnLeft = 1 << 7,
        ObstacleOnCenter = 1 << 8,
        ObstacleOnRight = 1 << 9,
        BonusX2 = 1 << 10,
        BeginRampLeft = 1 << 11,
        BeginRampCenter = 1 << 12,
        BeginRampRight = 1 << 13,
		BonusButterfly = 1 << 14,
		BonusRainbow = 1 << 15,
		BonusWateringCan = 1 << 16,
	}


    public enum StrawberryWorld
    {
        Default,
    }

    public enum StrawberryEnv
    {
        Bucolic,
        Trunk,
        Houses,
        Autumn,
        ShoreSide,
        SnowyPlains,
    }

    /// <summary>
    /// Explicit values group the members by hundreds: bonuses 0–5, grounds 100–103, obstacles
    /// 200–204, effects 300–301, and 400–403 for the rest.
    /// </summary>
    public enum StrawberryObjects
    {
        BonusFruit = 0,
        BonusDoubleFruits = 1,
        /// <summary>
        /// The bonus names here do not share values with the flags enum: BonusButterfly is 2 here
        /// and 1 &lt;&lt; 14 there. A cast between the two enums does not map one onto the other.
        /// </summary>
        BonusButterfly = 2,
        BonusCoin = 3,
        BonusRainbow = 4,
        BonusWateringCan = 5,

        Ground1 = 100,
        Ground2 = 101,
        Ground3 = 102,
        Ground4 = 103,

        // animated flowers
        ObstacleFlowerAnim = 200,
        ObstacleJumpOnAnim = 201,
        ObstacleFallLeftAnim = 202,
        ObstacleFallRightAnim = 203,
        ObstacleJumpOn = 204,

        // fx
        FxBonusTaken = 300,
        FxDoubleBonus = 301,

        // animated butterflies
        Butterflies = 400,
        BigButterfly = 401,

        RainbowBridge = 402,
        SpringFlower = 403,
    }
}
