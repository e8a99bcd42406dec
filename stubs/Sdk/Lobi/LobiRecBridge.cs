// Stand-in for Kayac.Lobi.SDK.LobiRecBridge, Lobi's gameplay recording and movie posting.
// Recording is supported: between StartCapturing and StopCapturing a frame is taken every
// "capture per frame" frames (counted on the engine's frames); StopCapturing turns them into a
// movie (frames, length, mic and volume settings). PresentLobiPost posts that movie (logged) and,
// on a later frame, sends the registered dismissing notification {"result":1}, or {"result":0}
// when there was no movie to post. PresentLobiPlay logs what its view would show. A world reset
// (Scheduler.WorldReset) drops the recording, the movie and the registered notification.
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    public static class LobiRecBridge
    {
        sealed class Movie
        {
            public int Frames;
            public float Seconds;
            public bool Mic;
            public float MicVolume;
            public float GameSoundVolume;
            public bool Sticky;

            public override string ToString()
            {
                return Frames + " frames, " + Seconds.ToString("0.00") + " s, mic " + (Mic ? "on (volume " + MicVolume + ")" : "off")
                    + ", game sound " + GameSoundVolume + (Sticky ? ", sticky" : string.Empty);
            }
        }

        static bool _micEnabled;
        static float _micVolume = 1f;
        static float _gameSoundVolume = 1f;
        static bool _sticky;
        static int _capturePerFrame = 1;

        static bool _capturing;
        static int _startFrame;
        static float _startTime;
        static Movie _movie;
        static int _posts;

        static string _dismissObject;
        static string _dismissMethod;

        static LobiRecBridge()
        {
            Scheduler.WorldReset += () => { _capturing = false; _movie = null; _posts = 0; _dismissObject = null; };
        }

        public static bool IsSupported()
        {
            return true;
        }

        public static bool IsCapturing()
        {
            return _capturing;
        }

        public static bool HasMovie()
        {
            return _movie != null;
        }

        public static void SetMicEnable(bool enabled)
        {
            _micEnabled = enabled;
        }

        public static void SetMicVolume(float volume)
        {
            _micVolume = volume;
        }

        public static void SetGameSoundVolume(float volume)
        {
            _gameSoundVolume = volume;
        }

        public static void SetStickyRecording(bool sticky)
        {
            _sticky = sticky;
        }

        public static void SetCapturePerFrame(int frames)
        {
            _capturePerFrame = frames < 1 ? 1 : frames;
        }

        /// <summary>Starts a new recording; the previous movie is dropped.</summary>
        public static void StartCapturing()
        {
            _capturing = true;
            _movie = null;
            _startFrame = Time.frameCount;
            _startTime = Time.time;
            Debug.Log("Lobi: recording started (a frame every " + _capturePerFrame + ")");
        }

        public static void StopCapturing()
        {
            if (!_capturing)
            {
                return;
            }
            _capturing = false;
            _movie = new Movie
            {
                Frames = (Time.frameCount - _startFrame + _capturePerFrame - 1) / _capturePerFrame,
                Seconds = Time.time - _startTime,
                Mic = _micEnabled,
                MicVolume = _micVolume,
                GameSoundVolume = _gameSoundVolume,
                Sticky = _sticky,
            };
            Debug.Log("Lobi: recording stopped, movie: " + _movie);
        }

        public static void RegisterDismissingPostVideoViewNotification(string gameObjectName, string callbackMethodName)
        {
            _dismissObject = gameObjectName;
            _dismissMethod = callbackMethodName;
        }

        public static void PresentLobiPost(string title, string postDescription, long score, string category)
        {
            Movie movie = _movie;
            if (movie == null)
            {
                Debug.Log("Lobi: post view has no movie to post");
            }
            else
            {
                _posts++;
                Debug.Log("Lobi: posted movie #" + _posts + " \"" + title + "\" (" + postDescription + "), score " + score
                    + ", category " + category + ": " + movie);
            }
            if (_dismissObject == null)
            {
                return;
            }
            LobiService.Reply(_dismissObject, _dismissMethod,
                () => new Dictionary<string, object> { { "result", movie != null ? 1 : 0 } });
        }

        public static void PresentLobiPlay()
        {
            Debug.Log("Lobi: Lobi Play view (the posted movies of this game)");
        }

        public static void PresentLobiPlay(string userExid, string category, bool letsplay, string metaJson)
        {
            Debug.Log("Lobi: Lobi Play view (user " + userExid + ", category " + category + ", let's play " + letsplay
                + ", meta " + metaJson + ")");
        }
    }
}
