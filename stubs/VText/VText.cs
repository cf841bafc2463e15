// Stand-in for VText (3D text; VTextInterface in the global namespace, Loom in Torlavan.VText), plain:
// VTextInterface keeps the text it is given and builds no glyphs; Loom runs queued actions on the
// next engine frame (EngineLoop.FrameUpdate).
using System;
using System.Collections.Generic;
using UnityEngine;

public class VTextInterface : MonoBehaviour
{
    public string RenderText { get; set; } = string.Empty;
    public void Rebuild(bool force) { }
}

namespace Torlavan.VText
{
    public class Loom
    {
        static readonly List<Action> queued = new List<Action>();
        static bool hooked;

        public static void QueueOnMainThread(Action action)
        {
            lock (queued)
            {
                queued.Add(action);
                if (hooked) return;
                hooked = true;
            }
            EngineLoop.FrameUpdate += Run;
            EngineLoop.Resetting += () => { lock (queued) queued.Clear(); };
        }

        static void Run()
        {
            Action[] now;
            lock (queued)
            {
                now = queued.ToArray();
                queued.Clear();
            }
            foreach (var a in now) a();
        }
    }
}
