/*
 * Exercises the shared helpers directly: axis snapping, gravity lookup against the player's
 * rotation, angle clamping and interpolation, preset animation curves, and gradient and colour
 * blending. It also covers gizmos drawn from collider-shaped components, the main-menu light and
 * water animation with its foam, and a button's one-shot sound. Only the first test boots the
 * game. The others build bare objects after Game.Reset and drive them with SendMessage or single
 * Engine frames, then read back recorded gizmo draws, icons and played clips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CjLib;
using UnityEngine;
using Util;
using Xunit;
using static UnityEngine.Vector3;
using Dir = EtherbornUtils.Direction;

public class HelperTests
{
    [Fact]
    public void HelperRulesSnapCompareAndMeasure()
    {
        Game.Reset();
        Game.Boot();
        new GameObject("Player").AddComponent<PlayerManager>();
        GlobalManagers.CheckPlayerVariables(true);

        // Ties favour x, then y; zero maps to left
        Vector3[] snaps = { new(-2, 2, 2), left, new(0, -3, 3), down, new(1, 0, -2), back, zero, left };
        // The array holds pairs of input and expected axis. (-2,2,2) ties on all three components
        // and takes x, so left. (0,-3,3) ties y and z and takes y, so down. (1,0,-2) has z largest
        // and negative, so back.
        for (int i = 0; i < snaps.Length; i += 2)
            Assert.Equal(snaps[i + 1], EtherbornUtils.ClosestCardinalAxis(snaps[i]));
        // Index = Direction value; 0 (unset) maps to up
        Vector3[] axes = { up, right, up, forward, left, down, back };
        for (int i = 0; i < axes.Length; i++)
        {
            Assert.Equal(axes[i], EtherbornUtils.CheckClosestAxis((Dir)i));
            // Each axis is doubled and nudged by 0.1 on every component, e.g. (2.1,0.1,0.1) for
            // value 1, and must still map back to the same Direction; 0 is skipped as it names no
            // gravity.
            if (i > 0)
                Assert.Equal((Dir)i, EtherbornUtils.CheckClosestGravity(axes[i] * 2 + one / 10));
        }
        // A y that is only one millionth off already fails, so the match is stricter than a loose
        // approximate one.
        Assert.False(EtherbornUtils.IsEqualToACardinalAxis(new Vector3(0, 1.000001f, 0)));
        Assert.True(EtherbornUtils.IsEqualToACardinalAxis(back));
        Assert.True(EtherbornUtils.IsGravityInGravities(Dir.X_Positive, new() { Dir.Y_Negative, Dir.X_Positive }));
        Assert.False(EtherbornUtils.IsGravityInGravities(Dir.Z_Negative, new() { Dir.Y_Negative, Dir.X_Positive }));
        // The set gravity is Y_Negative; turned so that its down is right, the immediate one is X_Positive
        man.playerManager.transform.rotation = Quaternion.LookRotation(forward, left);
        // The set gravity Y_Negative counts even though the turned player's down lies along x;
        // passing true checks the immediate gravity instead.
        Assert.True(EtherbornUtils.IsPlayerInGravities(new() { Dir.Y_Positive, Dir.Y_Negative }));
        Assert.True(EtherbornUtils.IsPlayerInGravities(new() { Dir.X_Positive }, true));

        // A turn from right to forward about up is -90 from AngleSigned, and 270 from
        // SignedAngleBetween, which reports it in the 0 to 360 range.
        Assert.Equal(-90f, EtherbornUtils.AngleSigned(right, forward, up), 3);
        Assert.Equal(270f, EtherbornUtils.SignedAngleBetween(right, forward, up), 3);
        // An angle past one full turn is moved by a single 360 step and then clamped: -400 becomes
        // -40, 400 becomes 40, and -800 becomes -440, not -80.
        Assert.Equal(-40f, EtherbornUtils.ClampAngle(-400f, -90f, 90f));
        Assert.Equal(-440f, EtherbornUtils.ClampAngle(-800f, -1000f, 0f));
        Assert.Equal(40f, EtherbornUtils.ClampAngle(400f, 0f, 90f));
        // 270 wraps to -90 in the -180 to 180 range; -600 moves by one turn to -240.
        Assert.Equal(-90f, EtherbornUtils.ClampAngle180(270f, -100f, 100f));
        Assert.Equal(-240f, EtherbornUtils.ClampAngle180(-600f, -1000f, 0f));
        // 5 is halfway from 0 to 10, so the result is halfway from 100 to 200; with the empty
        // input range 3 to 3, the result is the middle of 10 to 20.
        Assert.Equal(150f, EtherbornUtils.LinearInterpolation(5f, 0f, 10f, 100f, 200f));
        Assert.Equal(15f, EtherbornUtils.LinearInterpolation(7f, 3f, 3f, 10f, 20f));

        // Its right lines up with up, its up with back
        GameObject turned = new GameObject();
        EtherbornUtils.LookRotationExtended(ref turned, up, back, right, up);
        Assert.True(turned.transform.rotation * right == up && turned.transform.rotation * up == back);
    }

    [Fact]
    public void HelperCurvesHaveTheirKeysAndWrapModes()
    {
        // Writes the wrap modes and each key's time, value and tangents, with the out tangent
        // rounded to three decimals so the log curve's value compares as text.
        string Curve(EtherbornUtils.EtherCurve curve)
        {
            AnimationCurve c = curve.curve;
            return c.preWrapMode + " " + c.postWrapMode + ":" + string.Concat(c.keys.Select(k =>
                FormattableString.Invariant($" {k.time},{k.value},{k.inTangent},{k.outTangent:0.###}")));
        }

        Assert.Equal("Default Default: 0,0,1,1 1,1,1,1", Curve(EtherbornUtils.EtherCurve.LinearCurve()));
        Assert.Equal("Default Default: 0,0,0,0 1,1,0,0", Curve(EtherbornUtils.EtherCurve.EasyInOutCurve()));
        Assert.Equal("Default Default: 0,0,0,2.145 1,1,0,0", Curve(EtherbornUtils.EtherCurve.LogCurve()));
        // The well and hill curves loop, reaching 0 or 1 at the half and coming back at 1.
        Assert.Equal("Loop Loop: 0,1,0,0 0.5,0,0,0 1,1,0,0", Curve(EtherbornUtils.EtherCurve.WellCurve()));
        Assert.Equal("Loop Loop: 0,0,0,0 0.5,1,0,0 1,0,0,0", Curve(EtherbornUtils.EtherCurve.HillCurve()));
    }

    [Fact]
    public void GradientsBlendAtTheKeptSampleTimes()
    {
        // a: white, opaque
        Gradient a = new(), b = new();
        // b has one green colour key at one half and one alpha key of 0.5 at one quarter, so it is
        // green at half alpha everywhere.
        b.SetKeys(new[] { new GradientColorKey(new(0, 1, 0, 1), 0.5f) }, new[] { new GradientAlphaKey(0.5f, 0.25f) });
        // Key times in quarters, colour keys | alpha keys
        string Times(Gradient g) => string.Join(" ", g.colorKeys.Select(k => k.time * 4)) + "|" + string.Join(" ", g.alphaKeys.Select(k => k.time * 4));

        // Lerp keys the result at every time either gradient uses for colour or alpha: 0, 0.25,
        // 0.5 and 1. LerpNoAlpha keeps only the colour times, and LerpNoColor only the alpha
        // times.
        Gradient both = ColorGradientUtils.Lerp(a, b, 0.5f);
        Assert.Equal("0 1 2 4|0 1 2 4", Times(both));
        Assert.Equal("0 2 4|0 2 4", Times(ColorGradientUtils.LerpNoAlpha(a, b, 0.5f)));
        Assert.Equal("0 1 4|0 1 4", Times(ColorGradientUtils.LerpNoColor(a, b, 0.5f)));
        // At time 0 the blend is halfway between opaque white and b's green at 0.5 alpha: (0.5, 1,
        // 0.5, 0.75).
        Assert.Equal(new Color(0.5f, 1, 0.5f, 0.75f), both.Evaluate(0));

        Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1), ColorUtils.Lerp(Color.black, Color.white, 0.25f));
        // A factor of 2 does not overshoot; the result stops at white.
        Assert.Equal(Color.white, ColorUtils.LerpAlpha(Color.black, Color.white, 2));
    }

    [Fact]
    public void GizmosDrawAtTheirTransform()
    {
        Game.Reset();
        GameObject box = new("Box"), sphere = new("Sphere");
        box.transform.position = new(1, 2, 3);
        // Turned so that local forward points along world right, the collider's forward centre
        // offset lands at (2,2,3).
        box.transform.rotation = Quaternion.LookRotation(right, up);
        box.AddComponent<BoxCollider>().center = forward;
        box.AddComponent<ColorBox>().sameAsBoxCollider = true;
        sphere.transform.position = one;
        sphere.AddComponent<SphereCollider>();
        sphere.AddComponent<ColorSphere>();
        sphere.AddComponent<EtherNote>().color = EtherNote.NoteColor.Blue;
        foreach (GameObject go in new[] { box, sphere })
            go.SendMessage("OnDrawGizmos");

        var d = GizmosUtil.draws;
        // Each component records a filled draw, then a wireframe one; the box draws carry no
        // radius.
        Assert.Equal("Box SmoothShaded 0,Box Wireframe 0,Sphere SmoothShaded 5,Sphere Wireframe 5", string.Join(",", d.Select(x => $"{x.shape} {x.style} {x.radius}")));
        Assert.True(d[1].center == new Vector3(2, 2, 3) && d[1].rotation.Equals(box.transform.rotation));
        Assert.Equal(one, d[1].dimensions);
        Color g = new(0, 1, 0, 0.25f), w = Color.white;
        // Fills are translucent green and outlines are white.
        Assert.Equal(new[] { g, w, g, w }, d.Select(x => x.color));
        Assert.Equal(sphere.transform.localToWorldMatrix, d[3].matrix);
        // The blue note adds its colour's icon.
        Assert.Equal(new[] { "NoteGizmo_Blue.png" }, Gizmos.drawnIcons);
    }

    [Fact]
    public void LightPulsesWaterWavesAndFoamFollows()
    {
        Game.Reset();
        GameObject go = new("Water"), boat = new("Boat");
        var menu = go.AddComponent<MainMenuAnimationAlt>();
        menu.mainLight = go.AddComponent<Light>();
        menu.initialIntensity = 0.5f;
        menu.lightSpeed = 6;
        // Three vertices are enough to see each one bounce on its own.
        Mesh mesh = go.AddComponent<MeshFilter>().mesh;
        mesh.vertices = new Vector3[3];
        go.AddComponent<WaterFaceted>().range = new(0.5f, 1);
        var water = go.AddComponent<WaterFoam>();
        go.transform.position = up;
        water.foam = new("Foam");
        water.yOffset = 0.5f;
        boat.transform.localScale = one * 2;
        // The rock carries the tag that keeps foam away, so only the boat gets a foam.
        go.SendMessage("OnTriggerEnter", boat.AddComponent<BoxCollider>());
        go.SendMessage("OnTriggerEnter", new GameObject("Rock") { tag = "No Foam" }.AddComponent<BoxCollider>());
        Transform foam = water.foams.Single().transform;
        Assert.True(foam.lossyScale == one * 1.3f);

        List<float> light = new();
        float[] peaks = new float[3];
        for (int i = 0; i < 120; i++)
        {
            // The boat moves one unit along x each frame; its height of 9 plays no part in where
            // the foam sits.
            boat.transform.position = new(i, 9, 2);
            Engine.Frame();
            light.Add(menu.mainLight.intensity);
            for (int j = 0; j < 3; j++)
                peaks[j] = Math.Max(peaks[j], mesh.vertices[j].y);
        }
        // The light starts at the initial 0.5 and reaches 0.6 after one frame. Over the 120 frames
        // it swings between 0.2 and 1.
        Assert.Equal(0.5f, light[0]);
        Assert.Equal(0.6f, light[1], 3);
        Assert.Equal(0.2f, light.Min(), 3);
        Assert.Equal(1f, light.Max(), 3);
        // Each vertex bounces up to its own period, so they end out of step
        Assert.All(peaks, p => Assert.InRange(p, 0.45f, 1));
        Assert.Equal(3, mesh.vertices.Select(v => v.y).Distinct().Count());
        // The foam takes the boat's last x and z, but sits at the water's height of 1 plus the
        // yOffset of 0.5.
        Assert.True(foam.position == new Vector3(119, 1.5f, 2));

        // A second object of the same name, in by two colliders, leaves: its own foams go, the
        // first stays with its boat; one destroyed in the water loses its foam too
        BoxCollider twin = new GameObject("Boat").AddComponent<BoxCollider>();
        go.SendMessage("OnTriggerEnter", twin);
        go.SendMessage("OnTriggerEnter", twin.gameObject.AddComponent<SphereCollider>());
        go.SendMessage("OnTriggerExit", twin);
        go.SendMessage("OnTriggerEnter", new GameObject("Sunk").AddComponent<BoxCollider>());
        UnityEngine.Object.Destroy(water.colliders[1]);
        // Two frames give the destroyed collider's foam time to be removed.
        Game.Frames(2);
        Assert.True(water.foams.Single().transform == foam && foam.position == new Vector3(119, 1.5f, 2));

        go.SendMessage("OnTriggerExit", boat.GetComponent<BoxCollider>());
        Engine.Frame();
        // When the boat leaves, its foam is taken off the list and destroyed by the next frame.
        Assert.True(water.foams.Count == 0 && foam == null);
    }

    [Fact]
    public void ButtonPlaysOneShot()
    {
        Game.Reset();
        var source = new GameObject("Button").AddComponent<AudioSource>();
        source.clip = new();
        source.gameObject.AddComponent<ButtonSoundManager>().soundPlay(source);
        // Exactly one one-shot of the source's clip is recorded.
        Assert.Equal(new[] { source.clip }, source.playedOneShots);
    }
}
