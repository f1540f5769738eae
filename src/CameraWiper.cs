/*
 * Plays a full-screen wipe. A static coroutine updates shared static progress, direction and
 * active flags, and each instance's OnPostRender reads them to draw a textured quad over its
 * camera's image. The quad slides in from the left, the caller's callback runs once the screen is
 * covered, and then the quad slides out to the right.
 */
using UnityEngine;
using System.Collections;
using System;
using Fenralor.Utils.Services;

public class CameraWiper : MonoBehaviour
{
    const float INTRO_TIME = 0.5f;
    const float OUTRO_TIME = 0.5f;
    const float SCREEN_SCALE = 1f;

    static bool movingOut = false;

    static object context;
    static Fenralor.Utils.CoroutineService coroutineService;
    static float wipeProgress;
    static bool wipeActive;

    Material mat;

    public static YieldInstruction Wipe(Action screenFilled)
    {
        if(coroutineService == null) coroutineService = ServiceLocator.Instance.Get<Fenralor.Utils.CoroutineService>();

        // The first call only creates the context; later calls stop any wipe started under it
        // before the new one starts.
        if (context == null) context = new object();
        else coroutineService.StopContext(context);

        return coroutineService.StartCoroutine(WipeRoutine(screenFilled), context, "");
    }

    static IEnumerator WipeRoutine(Action screenFilled)
    {
        movingOut = false;
        wipeActive = true;
        var wipeTimer = new Timer(INTRO_TIME, activeFromCreation:true);
        while(wipeTimer){
            wipeProgress = wipeTimer.progress;

            yield return null;
        }
        // Pins progress at exactly 1, so the screen is fully covered before the callback, whatever
        // the last timer frame reported.
        wipeProgress = 1f;

        yield return null;

        // The yield above lets the covering quad render first, and the two yields below give the
        // callback's changes frames before the outro.
        screenFilled();

        yield return null;
        yield return null;

        // OUTRO

        movingOut = true;
        var outroTimer = new Timer(OUTRO_TIME, activeFromCreation:true);
        while(outroTimer){
            wipeProgress = outroTimer.progress;

            yield return null;
        }

        wipeActive = false;
    }

    // Use this for initialization
    protected void Start()
    {
        // Create the wipe material
        Material cameraWipeMaterial = Resources.Load<Material>("Materials/CameraWipeMaterial");
        mat = new Material(cameraWipeMaterial);
    }

    protected void OnPostRender()
    {
        if(!wipeActive) return;

        float aspectRatio = (float)Screen.height / Screen.width;

        mat.SetPass(0);
        GL.PushMatrix();
        GL.LoadOrtho();

        // GL.LoadOrtho maps 0..1 across the screen, so a unit quad centred at x=0.5 covers it, and
        // an outro centre of 1.5 is fully off-screen.
        var start = new Vector3(-0.5f, 0.5f, 0);
        var end = new Vector3(0.5f, 0.5f, 0);

        if(movingOut){
            start = new Vector3(0.5f, 0.5f, 0);
            end = new Vector3(1.5f, 0.5f, 0);
        }

        // For example, intro progress 0.5 gives t=0.25, which puts the centre at x=-0.25 and the
        // right edge at 0.25.
        var t = EaseInQuad(wipeProgress);

        var position = start + (end-start)*t;

        // Transform our settings 
        GL.MultMatrix(Matrix4x4.TRS(
            position,
            Quaternion.identity,
            Vector3.one * SCREEN_SCALE
        ));

        // At 1920x1080 this is 0.28125, so V spans 0.21875 to 0.78125, cropping the texture to the
        // screen's aspect.
        var halfHeight = aspectRatio * 0.5f;

        // Draw the quad
        GL.Begin(GL.QUADS);
        GL.TexCoord(new Vector3(0, halfHeight + 0.5f, 0));
        GL.Vertex(new Vector3(-0.5f, 0.5f, 0));

        GL.TexCoord(new Vector3(1, halfHeight + 0.5f, 0));
        GL.Vertex(new Vector3(0.5f, 0.5f, 0));

        GL.TexCoord(new Vector3(1, -halfHeight + 0.5f, 0));
        GL.Vertex(new Vector3(0.5f, -0.5f, 0));

        GL.TexCoord(new Vector3(0, -halfHeight + 0.5f, 0));
        GL.Vertex(new Vector3(-0.5f, -0.5f, 0));
        GL.End();
        GL.PopMatrix();
    }

    public static float EaseInQuad(float progress)
    {
        return progress * progress;
    }

    public static float EaseOutQuad(float progress)
    {
        return -1 * progress * (progress - 2);
    }
}
