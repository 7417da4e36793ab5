// Stand-in for PlayFab's PlayFabSettings: the title id, read from the settings file that ships in
// src/Resources (PlayFabSettings.json, {"TitleId": "..."}) through Resources.Load. A run or test may
// set it; PlayerLoop.Reset makes it read the file again.
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        private static string s_TitleId;
        private static bool s_Loaded;

        static PlayFabSettings()
        {
            PlayerLoop.Cleared += () =>
            {
                s_TitleId = null;
                s_Loaded = false;
            };
        }

        public static string TitleId
        {
            get
            {
                if (!s_Loaded)
                {
                    s_Loaded = true;
                    var file = Resources.Load<TextAsset>("PlayFabSettings");
                    s_TitleId = file == null ? null : (string)JObject.Parse(file.text)["TitleId"];
                }
                return s_TitleId;
            }
            set
            {
                s_Loaded = true;
                s_TitleId = value;
            }
        }
    }
}
