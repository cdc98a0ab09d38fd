// Stand-in for the Unity engine: UnityWebRequest (a real multipart/form-data POST through HttpClient)
// and the profiler recorders (Unity.Profiling), with real readings where .NET has them.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly string url;
        readonly WWWForm form;
        public int timeout;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url, WWWForm form) { this.url = url; this.form = form; }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData);

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Send() };

        async Task Send()
        {
            using var client = new HttpClient();
            // A timeout of 0 leaves HttpClient's own 100-second limit in place, whereas in Unity 0
            // means no timeout at all.
            if (timeout > 0) client.Timeout = TimeSpan.FromSeconds(timeout);
            using var content = new MultipartFormDataContent();
            foreach (var part in form.parts)
            {
                var bytes = new ByteArrayContent(part.data);
                bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(part.mimeType);
                content.Add(bytes, part.field, part.fileName);
            }
            try
            {
                using HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(false);
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (response.IsSuccessStatusCode) result = Result.Success;
                else { result = Result.ProtocolError; error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase; }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose frees the request's native resources and, by
        /// default, its download handler.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Unity.Profiling
{
    using System.Collections.Generic;

    public enum ProfilerCategory { Render, Scripts, Memory, Internal }

    public struct ProfilerRecorderSample
    {
        public long Value;
        public long Count;
    }

    public struct ProfilerRecorder : IDisposable
    {
        sealed class State
        {
            public string stat;
            public int capacity;
            public readonly Queue<long> frameTimes = new Queue<long>();
            public int lastFrame = -1;
        }

        State state;

        /// <summary>
        /// The category is ignored and nothing records in the background: a reading is queued only
        /// the first time CopyTo runs in a frame, while Unity's recorder samples every frame once
        /// started.
        /// </summary>
        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1)
            => new ProfilerRecorder { state = new State { stat = statName, capacity = capacity } };

        public int Capacity => state?.capacity ?? 0;

        public long LastValue => state == null ? 0 : state.stat switch
        {
            "System Used Memory" => Environment.WorkingSet,
            "GC Reserved Memory" => GC.GetGCMemoryInfo().TotalCommittedBytes,
            "Object Count" => Engine.ObjectCount,
            "Main Thread" => (long)(Engine.LastFrameSeconds * 1e9),
            _ => 0,
        };

        /// <summary>Frame times in nanoseconds, one per frame since the recorder started, newest last; zeros before.</summary>
        public unsafe int CopyTo(ProfilerRecorderSample* dest, int destSize, bool reset = false)
        {
            if (state == null) return 0;
            if (state.lastFrame != UnityEngine.Time.frameCount)
            {
                state.lastFrame = UnityEngine.Time.frameCount;
                state.frameTimes.Enqueue(LastValue);
                while (state.frameTimes.Count > state.capacity) state.frameTimes.Dequeue();
            }
            long[] values = state.frameTimes.ToArray();
            for (int i = 0; i < destSize; i++)
                dest[i] = new ProfilerRecorderSample { Value = i < values.Length ? values[i] : 0, Count = 1 };
            return Math.Min(destSize, values.Length);
        }

        public void Dispose() => state = null;
    }
}
