/*
 * Drives a FlowLayerStack through a scripted run: it registers two prefabs, listens for flow
 * states becoming active or inactive, pushes a Title state, switches to a Menu state, starts two
 * camera wipes and then switches to a stop state. Each stack call only queues a step that the
 * stack's coroutine runs over later frames. Between calls the run therefore steps frames of 1/60 s
 * and polls the stack. States and prefabs get their private fields through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenralor.Utils;
using Fenralor.Utils.Flow;
using Fenralor.Utils.Services;
using UnityEngine;

// The host's part, which Unity and a game's assets would play: prefabs, serialized fields and frames.
public static class Program
{
    public static void Main()
    {
        Engine.AddAsset("Prefabs/Title", MakePrefab("Title", 0f, 1f));
        Engine.AddAsset("Prefabs/Backdrop", MakePrefab("Backdrop", 1f, 0.5f));

        // The locator builds GlobalEvents on this first request and returns the same instance on
        // every later Get of that type, so these handlers hear whatever is raised on it.
        var globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
        globalEvents.Subscribe<FlowStateBecameActiveEvent>(e => Print("event: " + e.State.Name + " became active"));
        globalEvents.Subscribe<FlowStateBecameInactiveEvent>(e => Print("event: " + e.State.Name + " became inactive"));

        // Title lists both prefabs and Menu only the Backdrop, so the switch goes from two visuals
        // to one they share; the second argument sets Depth to 0 and 10.
        var title = MakeState("Title", 0, "Prefabs/Title", "Prefabs/Backdrop");
        var menu = MakeState("Menu", 10, "Prefabs/Backdrop");
        var stack = new FlowLayerStack();

        Print("-- push Title");
        stack.PushLayer(title);
        // The intro handle is read right after the push, before any frame is stepped, so the watch
        // lines print when that handle fires.
        Watch("Title intro", title.CurrentTransition);
        // The lookup needs the Widget to have received its channel, because that is when it enters
        // Instances under its GameObject's name.
        var intro = Widget.Instances["Title(Clone)"].gameObject.GetComponent<Animation>()["intro"];
        // 32 frames of 1/60 s are about 0.533 s, a little over half of the Title clip's 1 s
        // length.
        Frames(32);
        Print("Title clip half way: normalizedTime " + intro.normalizedTime.ToString("0.00"));
        WaitWhile(() => stack.IsTransitioning);
        Print("Title clip ended: normalizedTime " + intro.normalizedTime.ToString("0.00"));

        Print("-- switch to Menu (the shared Backdrop plays no transition)");
        stack.SwitchState(menu);
        Watch("Title outro", title.CurrentTransition);
        WaitWhile(() => stack.IsTransitioning);
        var backdrop = Widget.Instances["Backdrop(Clone)"].gameObject.GetComponent<Animation>()["intro"];
        Print("Menu's Backdrop clip: enabled " + backdrop.enabled + ", normalizedTime " + backdrop.normalizedTime.ToString("0.00"));

        Print("-- wipe twice");
        // The second wipe is requested 5 frames, about 0.083 s, after the first.
        CameraWiper.Wipe(() => Print("first wipe: screen covered"));
        Frames(5);
        CameraWiper.Wipe(() => Print("second wipe: screen covered"));
        // 70 frames cover about 1.17 s; the sample is taken on frames 0, 10 and so on up to 60, so
        // at most seven times, and only while something was drawn.
        for (int i = 0; i < 70; i++)
        {
            Frames(1);
            if (i % 10 == 0 && Engine.DrawnVertices.Count > 0)
            {
                // The mean x of the first four drawn vertices gives the centre of the first quad
                // drawn that frame.
                Print("wipe quad centre x: " + Engine.DrawnVertices.Take(4).Average(v => v.x).ToString("0.000"));
            }
        }

        Print("-- switch to a stop state");
        var stop = ScriptableObject.CreateInstance<StopLayerState>();
        stack.SwitchState(stop);
        // Frames are stepped until the stack is idle and the stop state is no longer interactive;
        // if either never happens, the loop does not end.
        WaitWhile(() => stack.IsTransitioning || stop.IsInteractive);
        Print(stop.DisplayName() + " popped its layer: interactive " + stop.IsInteractive + ", stack transitioning " + stack.IsTransitioning);
    }

    /// <summary>
    /// The Camera depth orders this camera among the others, and the single clip, named intro, gets
    /// the given length; the AnimationTransitionable receives the Animation through its private
    /// field.
    /// </summary>
    private static GameObject MakePrefab(string name, float cameraDepth, float clipLength)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Camera>().depth = cameraDepth;
        var animation = prefab.AddComponent<Animation>();
        var clip = new AnimationClip();
        clip.length = clipLength;
        animation.AddClip(clip, "intro");
        Set(prefab.AddComponent<AnimationTransitionable>(), "animation", animation);
        prefab.AddComponent<Widget>();
        return prefab;
    }

    private static FlowState MakeState(string name, int depth, params string[] prefabs)
    {
        var state = ScriptableObject.CreateInstance<FlowState>();
        Set(state, "stateName", name);
        Set(state, "prefabs", prefabs.ToList());
        Set(state, "actions", new[] { typeof(ExampleAction).FullName });
        Set(state, "runnableServices", new[] { typeof(ExampleService).FullName });
        state.Depth = depth;
        return state;
    }

    /// <summary>
    /// Looks up a non-public instance field by name on the object's runtime class, where private
    /// fields of base classes are not found; a missing name gives null and SetValue then throws.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static void Watch(string label, ITransitionHandle handle)
    {
        handle.AllowedToSwitch += () => Print(label + ": switch allowed");
        handle.Ended += () => Print(label + ": ended");
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(1f / 60f);
        }
    }

    private static void WaitWhile(Func<bool> condition)
    {
        // The condition is checked before every frame, so a condition that is already false steps
        // no frame.
        while (condition())
        {
            Frames(1);
        }
    }

    public static void Print(string line)
    {
        Console.WriteLine("[" + Time.time.ToString("0.000") + "s] " + line);
    }
}

/// <summary>
/// A visual's interactive part: shows what the flow state set up on its GameObject.
/// </summary>
public class Widget : MonoBehaviour, IInteractive, ICommunicant
{
    /// <summary>
    /// Keyed by GameObject name, so a second widget on a GameObject of the same name replaces the
    /// first.
    /// </summary>
    public static readonly Dictionary<string, Widget> Instances = new Dictionary<string, Widget>();

    public bool IsInteractive { get; private set; }

    public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
    {
        Instances[gameObject.name] = this;
        Program.Print(gameObject.name + ": channel " + communicationChannel.Name);
    }

    public void EnableInteraction()
    {
        IsInteractive = true;
        var fader = gameObject.GetComponent<CameraFader>();
        Program.Print(gameObject.name + ": interactive, camera depth " + gameObject.GetComponent<Camera>().depth
            + (fader != null ? ", CameraFader " + fader.FadeType : "") + (gameObject.GetComponent<CameraWiper>() != null ? ", CameraWiper" : ""));
    }

    public void DisableInteraction()
    {
        IsInteractive = false;
        Program.Print(gameObject.name + ": not interactive");
    }
}

/// <summary>
/// Each hook only prints; the interaction overrides call the base first so IsInteractive still
/// follows them.
/// </summary>
public class ExampleAction : FlowAction
{
    public override void Activate() { Program.Print("action: Activate"); }
    public override void Deactivate() { Program.Print("action: Deactivate"); }
    public override void Destroy() { Program.Print("action: Destroy"); }
    public override void EnableInteraction() { base.EnableInteraction(); Program.Print("action: EnableInteraction"); }
    public override void DisableInteraction() { base.DisableInteraction(); Program.Print("action: DisableInteraction"); }
}

public class ExampleService : IRunnableService, IInteractive
{
    public bool IsRunning { get; private set; }
    public bool IsInteractive { get; private set; }
    public void Start() { IsRunning = true; }
    public void Stop() { IsRunning = false; }
    public void EnableInteraction() { IsInteractive = true; Program.Print("service: EnableInteraction"); }
    public void DisableInteraction() { IsInteractive = false; Program.Print("service: DisableInteraction"); }
}
