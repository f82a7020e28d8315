/*
 * Each test puts one scene component on a fresh object, sets what it reads, then advances Engine's
 * frame loop and checks the outcome or the captured log. The constructor calls Engine.Reset before
 * every test, so each one starts from a reset engine. Keys are sent through Play.Type, and log
 * text is read back through Support.Capture.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// The components a scene would hold, each put on an object and run through the frame loop.
public class SceneComponentTests {
    public SceneComponentTests() { Engine.Reset(); }

    [Fact]
    public void CsvReaderFillsTheValueTrackerOnK() {
        Directory.CreateDirectory("Assets");
        // Writes 255 lines of the form "i,2i", from "0,0" to "254,508".
        File.WriteAllLines("Assets/PairsReordered.csv", Enumerable.Range(0, 255).Select(i => i + "," + (i * 2)));
        var tracked = new GameObject("Tile").AddComponent<ValueTracker>();
        var reader = new GameObject("Reader").AddComponent<CSVReader>();
        // Support.Set gives the reader's obj field the tracker's transform.
        Support.Set(reader, "obj", tracked.transform);
        // One frame lets the components start before the key is pressed.
        Engine.RunFrame();
        var log = Support.Capture(() => Play.Type("press K"));
        Assert.Equal(255, tracked.SpriteTable.Length);
        // In row 254 the first column lands in val and the second in index.
        Assert.Equal(254, tracked.SpriteTable[254].val);
        Assert.Equal(508, tracked.SpriteTable[254].index);
        Assert.Contains("254,508", log);
    }

    [Fact]
    public void MathDebuggerPrintsFortyEightValuesOnZ() {
        new GameObject("Debugger").AddComponent<math_Debugger>();
        Engine.RunFrame();
        var lines = Support.Capture(() => Play.Type("press Z")).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(48, lines.Length);
        // The 48 printed lines repeat only twelve distinct values.
        Assert.Equal(12, lines.Distinct().Count());
        Assert.Equal(0.0417f, float.Parse(lines[3]), 4);
        Assert.Equal(0.0417f + 0.0833f, float.Parse(lines[4]), 4);
    }

    [Fact]
    public void ShaderTestingClearsThePointsAndPrintsThemOnZ() {
        // A non-zero point is set first so that clearing it is visible.
        Shader.SetGlobalVector("_Point1", new Vector4(1, 2, 3, 4));
        new GameObject("Shader test").AddComponent<Shader_Testing>();
        Engine.RunFrame();
        Assert.Equal(Vector4.zero, Shader.GetGlobalVector("_Point1"));
        var lines = Support.Capture(() => Play.Type("press Z")).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(3, lines.Length);
    }

    [Fact]
    public void TestPlaysTheDefaultClip() {
        var go = new GameObject("Animated");
        var animation = go.AddComponent<Animation>();
        animation.clip = AnimationClip.Create("Spin", 1f);
        go.AddComponent<Test>();
        // The clip does not start when the component is added, only on the first frame.
        Assert.False(animation.isPlaying);
        Engine.RunFrame();
        Assert.True(animation.isPlaying);
    }

    [Fact]
    public void WheelSpinsWhileUpIsHeldAndTheMotionAmountIsCapped() {
        var wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>();
        var renderer = wheel.AddComponent<SpriteRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 50;
        controller.motionVectorRenderer = renderer;
        // Up is held for every frame that follows.
        Input.SetKey(KeyCode.UpArrow, true);
        Engine.RunFrames(5);
        float early = renderer.material.GetFloat("_MotionAmount");
        Engine.RunFrames(200);
        Input.SetKey(KeyCode.UpArrow, false);
        // After 5 frames the motion amount is above 0 but still below the 0.25 it settles at after
        // 205 frames.
        Assert.InRange(early, 0.0001f, 0.2499f);
        Assert.Equal(0.25f, renderer.material.GetFloat("_MotionAmount"), 4);
    }

    [Fact]
    public void WolfShadowTurnsAndDropsWhenFacingRight() {
        var wolf = new GameObject("Wolf");
        var shadow = new GameObject("Shadow").AddComponent<ShadowController>();
        shadow.transform.SetParent(wolf.transform);
        // Facing right turns the shadow 90 degrees about z and drops it 0.2. NONE restores both.
        shadow.ControllWolfShadow(Direction.RIGHT);
        Assert.Equal(90f, shadow.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(new Vector3(0, -0.2f, 0), shadow.transform.localPosition);
        shadow.ControllWolfShadow(Direction.NONE);
        Assert.Equal(0f, shadow.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(Vector3.zero, shadow.transform.localPosition);
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderAndDisposesThem() {
        var factory = new MaterialFactory();
        var material = factory.Get("Sprites/Default");
        Assert.Same(material, factory.Get("Sprites/Default"));
        // The cached material is named "PostFX - " followed by the shader name.
        Assert.Equal("PostFX - Default", material.name);
        // An unknown shader name throws rather than returning null.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/No Such Shader"));
        factory.Dispose();
        // Dispose destroys the cached material, so Unity's == reads it as null.
        Assert.True(material == null);
    }
}
