// Stand-in for Unity's Application, Screen, SystemInfo and LayerMask (UnityEngine).
// persistentDataPath comes from GAME_DATA_PATH (default <temp>/soccer-game-data) or the stand-in API
// SetPersistentDataPath; Quit only sets the stand-in flag quitRequested (OnApplicationQuit is sent at
// the end of that frame). Layer names: Unity's built-in ones, others get a free layer on first use.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPathOverride;
        public static string persistentDataPath
        {
            get
            {
                string p = dataPathOverride ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "soccer-game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void SetPersistentDataPath(string path) => dataPathOverride = path;   // stand-in API (null: back to the default)

        public static bool quitRequested { get; internal set; }   // stand-in API
        public static void Quit() => quitRequested = true;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";     // settable: stand-in API
        public static string cloudProjectId => "";

        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string>(new string[32]) { [0] = "Default", [1] = "TransparentFX", [2] = "Ignore Raycast", [4] = "Water", [5] = "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            i = names.FindIndex(8, n => n == null);
            if (i < 0) return -1;
            names[i] = layerName;
            return i;
        }
    }
}
