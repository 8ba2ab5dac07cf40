/*
 * Keeps several JObject stores as JSON files in the current working directory, one file for each
 * static field. Each store has a Load, a Save and a Create method. Load calls Create when the file
 * is absent, so an empty object "{}" is written and then parsed. Save writes the in-memory object
 * back, or "{}" while it is still null. All Load methods share Modiday, so it holds the last-write
 * time of whichever file was loaded most recently.
 */
namespace SnsPro.Helper
{
    using System;
    using System.IO;
    using System.Timers;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;

    class JsonController
    {
        /// <summary>
        /// Set by every Load method just before parsing; loading another file overwrites it, so
        /// read it right after the load it belongs to.
        /// </summary>
        public static DateTime Modiday;
        /// <summary>
        /// In the shown code this is assigned only by LoadBandPostJson; a Save before any load
        /// writes an empty object instead of failing.
        /// </summary>
        public static JObject bandPostJObject;
        public static JObject bandBackWorkJObject;
        public static JObject bandWorkJObject;
        public static JObject kakaoWorkJObject;
        public static JObject kakaoPostJObject;

        //BandPost.json 파일에 현재 데이터를 저장
        public static void SaveBandPostJson()
        {
            // A null store becomes "{}" so the next load still finds parseable JSON; otherwise
            // File.WriteAllText replaces the whole file with the indented JSON text.
            if (bandPostJObject == null)
                File.WriteAllText("BANDPOST.json", "{}");
            else
                File.WriteAllText("BANDPOST.json", bandPostJObject.ToString());
        }

        //BandPost.json 파일을 읽어서 bandPostJObject에 역직렬화
        public static void LoadBandPostJson()
        {
            // Creating the file first means the read below never meets a missing file, and a fresh
            // start yields an empty JObject.
            if (!File.Exists("BANDPOST.json"))
                CreateBandPostJson();

            FileInfo fileInfo = new FileInfo("BANDPOST.json");
            Modiday = fileInfo.LastWriteTime;
            // JObject.Parse throws on text that is not a JSON object, for example a file holding
            // an array, so a hand-edited file can stop this load.
            bandPostJObject = JObject.Parse(File.ReadAllText("BANDPOST.json"));

        }

        //BandPost.json 파일을 생성함
        public static void CreateBandPostJson()
        {
            // The early return keeps repeated Create calls from overwriting existing data.
            if (File.Exists("BANDPOST.json"))
                return;

            JObject obj = new JObject();
            File.WriteAllText("BANDPOST.json", obj.ToString());
        }

        //BandWork.json 파일에 현재 데이터를 저장
        public static void SaveBandWorkJson()
        {
            if (bandWorkJObject == null)
                File.WriteAllText("BANDWORK.json", "{}");
            else
                File.WriteAllText("BANDWORK.json", bandWorkJObject.ToString());
        }

        //BandWork.json 파일을 읽어서 bandWorkJObject에 역직렬화
        public static void LoadBandWorkJson()
        {
            // Same create-then-read order as the band post store.
            if (!File.Exists("BANDWORK.json"))
                CreateBandWorkJson();

            FileInfo fileInfo = new FileInfo("BANDWORK.json");
            Modiday = fileInfo.LastWriteTime;
            bandWorkJObject = JObject.Parse(File.ReadAllText("BANDWORK.json"));

        }

        //BandWork.json 파일을 생성함
        public static void CreateBandWorkJson()
        {
            if (File.Exists("BANDWORK.json"))
                return;

            JObject obj = new JObject();
            File.WriteAllText("BANDWORK.json", obj.ToString());
        }

        //BandBackWork.json 파일에 현재 데이터를 저장
        public static void SaveBandBackWorkJson()
        {
            if (bandBackWorkJObject == null)
                File.WriteAllText("BANDBACKWORK.json", "{}");
            else
                File.WriteAllText("BANDBACKWORK.json", bandBackWorkJObject.ToString());
        }

        //BandBackWork.json 파일을 읽어서 bandBackWorkJObject에 역직렬화
        public static void LoadBandBackWorkJson()
        {
            // Same create-then-read order as the band post store.
            if (!File.Exists("BANDBACKWORK.json"))
                CreateBandBackWorkJson();

            FileInfo fileInfo = new FileInfo("BANDBACKWORK.json");
            Modiday = fileInfo.LastWriteTime;
            bandBackWorkJObject = JObject.Parse(File.ReadAllText("BANDBACKWORK.json"));

        }

        //BandBackWork.json 파일을 생성함
        public static void CreateBandBackWorkJson()
        {
            if (File.Exists("BANDBACKWORK.json"))
                return;

            JObject obj = new JObject();
            File.WriteAllText("BANDBACKWORK.json", obj.ToString());
        }

        //KakaoWork.json 파일에 현재 데이터를 저장
        public static void SaveKakaoWorkJson()
        {
            // Same null handling as the other Save methods: a never-loaded store is written as
            // "{}".
            if (kakaoWorkJObject == null)
                File.WriteAllText("KAKAOWORK.json", "{}");
            else
                File.WriteAllText("KAKAOWORK.json", kakaoWorkJObject.ToString());
        }

        //KakaoWork.json 파일을 읽어서 kakaoWorkJObject에 역직렬화
        public static void LoadKakaoWorkJson()
        {
            if (!File.Exists("KAKAOWORK.json"))
                CreateKakaoWorkJson();

            FileInfo fileInfo = new FileInfo("KAKAOWORK.json");
            Modiday = fileInfo.LastWriteTime;
            // This also replaces Modiday with this file's last-write time.
            kakaoWorkJObject = JObject.Parse(File.ReadAllText("KAKAOWORK.json"));

        }

        //KakaoWork.json 파일을 생성함
        public static void CreateKakaoWorkJson()
        {
            if (File.Exists("KAKAOWORK.json"))
                return;

            JObject obj = new JObject();
            File.WriteAllText("KAKAOWORK.json", obj.ToString());
        }
    }
}
