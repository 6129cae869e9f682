// Stand-in for the Unity engine, which is the host and is not rebuilt here: only the members
// this project calls. Player prefs live in PlayerPrefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class MonoBehaviour {
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) {
        }
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }

    public static class PlayerPrefs {
        private const string FILE_PATH = "PlayerPrefs.txt";

        private static Dictionary<string, string> s_values;

        private static Dictionary<string, string> Values => s_values ??= File.Exists(FILE_PATH)
            ? File.ReadLines(FILE_PATH).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static void DeleteAll() {
            Values.Clear();
        }

        public static void SetString(string key, string value) {
            Values[key] = value;
        }

        public static void Save() {
            File.WriteAllLines(FILE_PATH, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
