// Stand-in for the video ad SDK (UnityEngine.Advertisements): ready once initialised; a shown video prints and is
// reported as finished on the next frame, as the real one reports after playing.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        public static bool IsReady()
        {
            return _initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ad] video");
            GameObject go = new GameObject("[video ad]");
            go.AddComponent<VideoAd>().options = showOptions;
        }

        private sealed class VideoAd : MonoBehaviour
        {
            internal ShowOptions options;

            private void Update()
            {
                Destroy(gameObject);
                if (options != null && options.resultCallback != null)
                {
                    options.resultCallback(ShowResult.Finished);
                }
            }
        }
    }
}
