/*
 * Static helpers for gravity directions and angles. ClosestCardinalAxis snaps a vector to its
 * dominant signed axis, CheckClosestGravity turns that axis into a Direction, and CheckClosestAxis
 * maps a Direction back to a unit vector. The membership checks compare a Direction, or the
 * player's gravity read through man.playerManager, against a list. The rest are separate math
 * helpers: signed angles, angle clamping, linear mapping, preset AnimationCurves and aligning an
 * object by a custom forward and up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EtherbornUtils
{
    public const float HIGH_EPSILON = 0.01f;
    public const float MID_EPSILON = 0.0001f;
    public const float LOW_EPSILON = 0.000001f;
    
    public static bool RandomBoolean()
    {
        // Random.Range with int arguments excludes the upper bound, so it returns 0 or 1 with
        // equal odds.
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public enum Axis
    {
        xAxis,
        yAxis,
        zAxis
    }

    public enum Direction
    {
        // start from 1 because default is 0 for enums in struct PlayerData 
        // but player can be affected at start already, so default gravity is set later in PlayerMain onStart depending on roomstart
        X_Positive = 1,
        Y_Positive = 2,
        Z_Positive = 3,
        X_Negative = 4,
        Y_Negative = 5,
        Z_Negative = 6
    }

    /// <summary>
    /// Snaps v to the signed unit axis of its largest absolute component. Ties go to x before y and
    /// y before z, so (1, 1, 0) gives right and (0, 1, 1) gives up. A zero vector passes the first
    /// test, and since 0 is not above 0 it returns left. Example: (0.2, -0.9, 0.3) has the largest
    /// absolute y and a negative y, so it returns down.
    /// </summary>
    public static Vector3 ClosestCardinalAxis(Vector3 v)
    {
        Vector3 result;

        float absX = Mathf.Abs(v.x);
        float absY = Mathf.Abs(v.y);
        float absZ = Mathf.Abs(v.z);

        if (absX >= absY && absX >= absZ)
        {
            result = (v.x > 0f ? 1 : -1) * Vector3.right;
        }
        else if (absY > absX && absY >= absZ)
        {
            result = (v.y > 0f ? 1 : -1) * Vector3.up;
        }
        else if (absZ > absX && absZ > absY)
        {
            result = (v.z > 0f ? 1 : -1) * Vector3.forward;
        }
        else
        {
            result = Vector3.right;
        }
        return result;
    }

    /// <summary>
    /// Any value outside the six members, such as the default 0, yields up.
    /// </summary>
    public static Vector3 CheckClosestAxis(Direction dir)
    {
        Vector3 axis;

        switch (dir)
        {
            case Direction.X_Positive:
                axis = Vector3.right;
                break;
            case Direction.Y_Positive:
                axis = Vector3.up;
                break;
            case Direction.Z_Positive:
                axis = Vector3.forward;
                break;
            case Direction.X_Negative:
                axis = Vector3.left;
                break;
            case Direction.Y_Negative:
                axis = Vector3.down;
                break;
            case Direction.Z_Negative:
                axis = Vector3.back;
                break;
            default:
                axis = Vector3.up;
                break;
        }

        return axis;
    }

    /// <summary>
    /// Snaps the vector first, so (0, 0, -3) becomes back and returns Z_Negative.
    /// </summary>
    public static Direction CheckClosestGravity(Vector3 v)
    {
        Vector3 closestAxis = ClosestCardinalAxis(v);
        Direction dir;

        if (closestAxis == Vector3.right)
        {
            dir = Direction.X_Positive;
        }
        else if (closestAxis == Vector3.up)
        {
            dir = Direction.Y_Positive;
        }
        else if (closestAxis == Vector3.forward)
        {
            dir = Direction.Z_Positive;
        }
        else if (closestAxis == Vector3.left)
        {
            dir = Direction.X_Negative;
        }
        else if (closestAxis == Vector3.down)
        {
            dir = Direction.Y_Negative;
        }
        else if (closestAxis == Vector3.back)
        {
            dir = Direction.Z_Negative;
        }
        else
        {
            dir = Direction.Y_Negative;
        }
        return dir;
    }

    /// <summary>
    /// Equals compares components exactly, unlike the tolerant == operator, so (0, 0.9999, 0) is
    /// not matched.
    /// </summary>
    public static bool IsEqualToACardinalAxis (Vector3 v)
    {
        return v.Equals(Vector3.up) || v.Equals(Vector3.down) || v.Equals(Vector3.left) ||
            v.Equals(Vector3.right) || v.Equals(Vector3.forward) || v.Equals(Vector3.back);
    }

    /// <summary>
    /// Casts the player's gravity to int and matches it by the enum's numeric value;
    /// takeImmediatePosition is passed straight to GetGravity.
    /// </summary>
    public static bool IsPlayerInGravities(List<Direction> gravities, bool takeImmediatePosition = false)
    {
        int gToCheck = (int)man.playerManager.GetGravity(takeImmediatePosition);
        if (DirectionListContainsDirectionByIndex(gravities, gToCheck))
            return true;
        return false;
    }

    /// <summary>
    /// Linear scan: an empty list returns false and a null list throws.
    /// </summary>
    static bool DirectionListContainsDirectionByIndex(List<Direction> list, int searchedIndex)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (searchedIndex == (int)(list[i]))
                return true;
        }
        return false;
    }

    public static bool IsGravityInGravities(Direction gravityToCheck, List<Direction> gravities)
    {
        if (gravities.Contains(gravityToCheck))
            return true;
        return false;
    }

    /// <summary>
    /// Gives the signed angle in degrees from v1 to v2 around n, within -180 to 180, as atan2 of
    /// the sine part over the cosine part. The lengths of v1 and v2 cancel out, but the magnitude
    /// is exact only when n is unit length and perpendicular to both. Example: right to forward
    /// around up gives a cross product of down, so atan2(-1, 0) = -90.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
    {
        // angle in [0,180]
        float angle = Vector3.Angle(a, b);
        // Mathf.Sign returns 1 for zero, so parallel or opposite vectors count as positive.
        float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));

        // angle in [-179,180]
        float signed_angle = angle * sign;

        // angle in [0,360]
        float angle360 = (signed_angle + 360) % 360;

        // Right to forward around up gives 90 with sign -1, so (-90 + 360) % 360 = 270.
        return angle360;
    }

    /// <summary>
    /// Shifts the angle by at most one turn before clamping, so 370 becomes 10 and -400 becomes
    /// -40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Moves the angle once into -180 to 180 before clamping, so 350 becomes -10; a clamp to [-30,
    /// 30] then keeps -10 rather than pinning it at 30.
    /// </summary>
    public static float ClampAngle180(float angle, float min, float max)
    {
        if (angle < -180f)
            angle += 360f;
        if (angle > 180f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Maps x from [x0, x1] onto [y0, y1] without clamping. x = 5 on [0, 10] to [100, 200] gives
    /// 150, and x = 15 extrapolates to 250.
    /// </summary>
    public static float LinearInterpolation(float x, float x0, float x1, float y0, float y1)
    {
        // Division by zero Error, because x0 = x1 and therefore x1-x0 = 0
        if (x1 - x0 == 0)
        {
            return (y0 + y1) / 2;
        }

        return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
    }

    #region EtherCurveClass

    /// <summary>
    /// The constructor is private, so code outside the class gets curves only through the static
    /// factories, each spanning times 0 to 1.
    /// </summary>
    [System.Serializable]
    public class EtherCurve
    {
        public AnimationCurve curve;

        EtherCurve()
        {
            curve = new AnimationCurve();
        }

        public static EtherCurve LinearCurve()
        {
            EtherCurve e = new EtherCurve();
            e.curve = AnimationCurve.Linear(0, 0, 1, 1);
            return e;
        }

        public static EtherCurve EasyInOutCurve()
        {
            return new EtherCurve { curve = AnimationCurve.EaseInOut(0, 0, 1, 1) };
        }

        /// <summary>
        /// Rises steeply from (0, 0) with an out tangent of tan 65°, about 2.14, then levels into
        /// (1, 1) with a flat tangent: a fast start and a slow finish.
        /// </summary>
        public static EtherCurve LogCurve()
        {
            EtherCurve eCurve = new EtherCurve();
            eCurve.curve.AddKey(0, 0);
            eCurve.curve.AddKey(1, 1);

            // AnimationCurve.keys returns a copy and Keyframe is a struct, so each key is edited
            // locally and written back with MoveKey.
            Keyframe keyframe = eCurve.curve.keys[0];
            keyframe.inTangent = 0; // Frame Info for two tangents
            keyframe.outTangent = Mathf.Tan(65 * Mathf.Deg2Rad);
            eCurve.curve.MoveKey(0, keyframe);

            keyframe = eCurve.curve.keys[1];
            keyframe.inTangent = 0;
            keyframe.outTangent = 0;
            eCurve.curve.MoveKey(1, keyframe);

            return eCurve;
        }

        /// <summary>
        /// Goes 1, 0, 1 at times 0, 0.5, 1 with flat tangents, and Loop repeats that shape outside
        /// 0 to 1.
        /// </summary>
        public static EtherCurve WellCurve()
        {
            EtherCurve eCurve = new EtherCurve();
            eCurve.curve.AddKey(0, 1);
            eCurve.curve.AddKey(0.5f, 0);
            eCurve.curve.AddKey(1, 1);

            for (int i = 0; i < eCurve.curve.keys.Length; ++i)
            {
                Keyframe keyframe = eCurve.curve.keys[i];
                keyframe.inTangent = 0; // Frame Info for two tangents
                keyframe.outTangent = 0;
                eCurve.curve.MoveKey(i, keyframe);
            }
            eCurve.curve.preWrapMode = WrapMode.Loop;
            eCurve.curve.postWrapMode = WrapMode.Loop;

            return eCurve;
        }

        public static EtherCurve HillCurve()
        {
            EtherCurve eCurve = new EtherCurve();
            eCurve.curve.AddKey(0, 0);
            eCurve.curve.AddKey(0.5f, 1);
            eCurve.curve.AddKey(1, 0);

            for (int i = 0; i < eCurve.curve.keys.Length; ++i)
            {
                Keyframe keyframe = eCurve.curve.keys[i];
                keyframe.inTangent = 0; // Frame Info for two tangents
                keyframe.outTangent = 0;
                eCurve.curve.MoveKey(i, keyframe);
            }

            eCurve.curve.preWrapMode = WrapMode.Loop;
            eCurve.curve.postWrapMode = WrapMode.Loop;

            return eCurve;
        }
    }
    #endregion
    /// <summary>
    /// The inverse of rotationB takes the custom frame back to local forward and up, and rotationA
    /// carries those onto the target frame. The object's local customForward thus points along
    /// alignWithVector, and its customUp leans toward alignWithNormal.
    /// </summary>
    public static void LookRotationExtended(ref GameObject gameObjectInOut, Vector3 alignWithVector, Vector3 alignWithNormal, Vector3 customForward, Vector3 customUp)
    {
        // Find desired rotation to align with vector with normal
        Quaternion rotationA = Quaternion.LookRotation(alignWithVector, alignWithNormal);

        // Find custom rotation 
        Quaternion rotationB = Quaternion.LookRotation(customForward, customUp);

        // Find difference
        gameObjectInOut.transform.rotation = rotationA * Quaternion.Inverse(rotationB);
    }
}
