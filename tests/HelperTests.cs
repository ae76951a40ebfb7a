using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CjLib;
using UnityEngine;
using Util;
using Xunit;

public class HelperTests
{
    // The helpers class, reached through the type of the player's gravity
    static readonly Type D = typeof(PlayerManager).GetField("gravity").FieldType, U = D.DeclaringType;

    static object Call(string method, params object[] args) => U.GetMethod(method).Invoke(null, args);

    static object Dirs(params int[] values)
    {
        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(D));
        foreach (int v in values)
            list.Add(Enum.ToObject(D, v));
        return list;
    }

    [Fact]
    public void HelperRulesSnapCompareAndMeasure()
    {
        Game.Reset();
        Game.Boot();
        new GameObject("Player").AddComponent<PlayerManager>();
        GlobalManagers.CheckPlayerVariables(true);

        Assert.Equal(Vector3.right, Call("ClosestCardinalAxis", new Vector3(2, -2, 2)));
        Assert.Equal(Vector3.down, Call("ClosestCardinalAxis", new Vector3(0, -3, 3)));
        Assert.Equal(Vector3.back, Call("ClosestCardinalAxis", new Vector3(1, 0, -2)));
        Assert.Equal(Vector3.left, Call("ClosestCardinalAxis", Vector3.zero));
        // Index = Direction value; 0 (unset) maps to up
        Vector3[] axes = { Vector3.up, Vector3.right, Vector3.up, Vector3.forward, Vector3.left, Vector3.down, Vector3.back };
        for (int i = 0; i < axes.Length; i++)
        {
            Assert.Equal(axes[i], Call("CheckClosestAxis", Enum.ToObject(D, i)));
            if (i > 0)
                Assert.Equal(i, (int)Call("CheckClosestGravity", axes[i] * 2 + new Vector3(0.1f, 0.1f, 0.1f)));
        }

        Vector3 nearlyUp = new Vector3(0, 1.000001f, 0);
        Assert.True(nearlyUp == Vector3.up);
        Assert.False((bool)Call("IsEqualToACardinalAxis", nearlyUp));
        Assert.True((bool)Call("IsEqualToACardinalAxis", Vector3.back));
        Assert.True((bool)Call("IsGravityInGravities", Enum.ToObject(D, 1), Dirs(5, 1)));
        Assert.False((bool)Call("IsGravityInGravities", Enum.ToObject(D, 6), Dirs(5, 1)));

        // The player's set gravity is Y_Negative (5); turned so that its down is right (X_Positive, 1)
        man.playerManager.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.left);
        Assert.True((bool)Call("IsPlayerInGravities", Dirs(2, 5), false));
        Assert.False((bool)Call("IsPlayerInGravities", Dirs(2, 5), true));
        Assert.True((bool)Call("IsPlayerInGravities", Dirs(1), true));

        Assert.Equal(-90f, (float)Call("AngleSigned", Vector3.right, Vector3.forward, Vector3.up), 3);
        Assert.Equal(270f, (float)Call("SignedAngleBetween", Vector3.right, Vector3.forward, Vector3.up), 3);
        Assert.Equal(180f, (float)Call("SignedAngleBetween", Vector3.right, Vector3.left, Vector3.up), 3);
        Assert.Equal(-40f, Call("ClampAngle", -400f, -90f, 90f));
        Assert.Equal(-440f, Call("ClampAngle", -800f, -1000f, 0f));
        Assert.Equal(30f, Call("ClampAngle", 400f, 0f, 30f));
        Assert.Equal(-90f, Call("ClampAngle180", 270f, -100f, 100f));
        Assert.Equal(-240f, Call("ClampAngle180", -600f, -1000f, 0f));
        Assert.Equal(150f, Call("LinearInterpolation", 5f, 0f, 10f, 100f, 200f));
        Assert.Equal(15f, Call("LinearInterpolation", 7f, 3f, 3f, 10f, 20f));

        // Turns the object so that its right lines up with up and its up with back
        object[] args = { new GameObject("Turned"), Vector3.up, Vector3.back, Vector3.right, Vector3.up };
        Call("LookRotationExtended", args);
        Quaternion turned = ((GameObject)args[0]).transform.rotation;
        Assert.True(turned * Vector3.right == Vector3.up && turned * Vector3.up == Vector3.back);
    }

    [Fact]
    public void HelperCurvesHaveTheirKeysAndWrapModes()
    {
        Type curveClass = U.GetNestedTypes().Single(t => t.GetMethod("LogCurve") != null);
        string Curve(string method)
        {
            AnimationCurve c = (AnimationCurve)curveClass.GetField("curve").GetValue(curveClass.GetMethod(method).Invoke(null, null));
            return c.preWrapMode + " " + c.postWrapMode + ":" + string.Concat(c.keys.Select(k =>
                FormattableString.Invariant($" {k.time},{k.value},{k.inTangent},{k.outTangent:0.###}")));
        }

        Assert.Equal("Default Default: 0,0,1,1 1,1,1,1", Curve("LinearCurve"));
        Assert.Equal("Default Default: 0,0,0,0 1,1,0,0", Curve("EasyInOutCurve"));
        Assert.Equal("Default Default: 0,0,0,2.145 1,1,0,0", Curve("LogCurve"));
        Assert.Equal("Loop Loop: 0,1,0,0 0.5,0,0,0 1,1,0,0", Curve("WellCurve"));
        Assert.Equal("Loop Loop: 0,0,0,0 0.5,1,0,0 1,0,0,0", Curve("HillCurve"));
    }
}
