// Stand-in for Unity's yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame), AsyncOperation and WWW,
// resumed by the stand-in player loop.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Yield instructions record what a coroutine waits for. Coroutine.Wait notes the frame or time
    /// to resume after each step, and Engine's coroutine passes ask Coroutine.Ready before stepping
    /// it again.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        object waitingFor;
        float resumeTime;
        int resumeFrame;
        bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal void Wait(object instruction, bool duringEndOfFrame)
        {
            waitingFor = instruction;
            atEndOfFrame = instruction is WaitForEndOfFrame;
            // A plain yield (null, a number) resumes in the next frame's coroutine pass.
            resumeFrame = Time.frameCount + 1;
            if (atEndOfFrame && !duringEndOfFrame) resumeFrame = Time.frameCount;
            WaitForSeconds seconds = instruction as WaitForSeconds;
            if (seconds != null) resumeTime = Time.time + seconds.m_Seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (atEndOfFrame) return endOfFrame && Time.frameCount >= resumeFrame;
            if (endOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time + 1e-4f >= resumeTime;
            Coroutine nested = waitingFor as Coroutine;
            if (nested != null) return nested.done;
            AsyncOperation operation = waitingFor as AsyncOperation;
            if (operation != null) return operation.isDone;
            WWW www = waitingFor as WWW;
            if (www != null) return www.isDone;
            return Time.frameCount >= resumeFrame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>
        /// Progress jumps from 0 to 1 when the operation is marked done, while Unity reports values
        /// in between during a load.
        /// </summary>
        public float progress
        {
            get { return m_IsDone ? 1f : 0f; }
        }
    }

    // Reads local files only ("file://" URLs); there is no network here.
    public sealed class WWW : IDisposable
    {
        readonly string m_Url;
        readonly int m_StartFrame;
        readonly string m_Error;
        byte[] m_Bytes;

        public WWW(string url)
        {
            m_Url = url;
            m_StartFrame = Time.frameCount;
            const string scheme = "file://";
            if (url == null || !url.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                m_Error = "Could not resolve host: no network";
                return;
            }
            string path = Uri.UnescapeDataString(url.Substring(scheme.Length));
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = "Couldn't open file " + path + ": " + e.Message;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url
        {
            get { return m_Url; }
        }

        // A download finishes on the frame after it starts.
        public bool isDone
        {
            get { return Time.frameCount > m_StartFrame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_Bytes : null; }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }
    }
}
