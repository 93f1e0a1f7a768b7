/*
 * Fetches URLs one at a time through a FIFO queue, running each request as a coroutine on a hidden
 * persistent GameObject that exists only while work remains. Load enqueues the request and calls
 * Next when idle. Each finished, failed or timed-out request passes its callback the response text
 * or null, then calls Next. Next takes the next entry or, when the queue is empty, clears the busy
 * flag and destroys the host. Two helpers turn a row of text cells into float or int arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Default.Utils
{
    public static class GoogleDocsLoader
    {

        class RequestInfo
        {
            public string Url;
            public Action<string> OnRecive;
            public RequestInfo(string url, Action<string> onRecive)
            {
                Url = url;
                OnRecive = onRecive;
            }
        }

        /// <summary>
        /// True from the moment Next starts a request until it finds the queue empty; while it is
        /// set, Load only enqueues.
        /// </summary>
        static bool loading = false;
        static List<RequestInfo> queue = new List<RequestInfo>();
        static EmptyBehaviour loaderObject;
        static Coroutine loadCoroutine;

        public static void Load(string url, Action<string> onRecive)
        {
            queue.Add(new RequestInfo(url, onRecive));
            if (!loading)
            {
                Next();
            }
        }

        static void DestroyLoadObject()
        {
            if (loaderObject != null)
            {
                GameObject.Destroy(loaderObject.gameObject);
                loaderObject = null;
            }
        }

        static IEnumerator LoadFromGD(RequestInfo requestInfo)
        {
            WWW www = new WWW(requestInfo.Url);
            DateTime startTime = DateTime.Now;
            while (!www.isDone)
            {
                // Wall-clock timeout of 5 seconds; leaving the loop with isDone false sends the
                // request down the failure path.
                if ((DateTime.Now - startTime).TotalSeconds >= 5)
                {
                    break;
                }
                yield return null;
            }
            if (www.isDone && www.error == null)
            {
                try
                {
                    // Exceptions from the callback are swallowed so the queue still advances.
                    if (requestInfo.OnRecive != null)
                    {
                        requestInfo.OnRecive(www.text);
                    }
                }
                catch (Exception) { }
                www.Dispose();
                Next();
            }
            else
            {
                www.Dispose();
                Debug.Log("LoadFromGD request error");
                try
                {
                    Debug.Log(www.error);
                }
                catch (Exception) { }

                try
                {
                    if (requestInfo.OnRecive != null)
                    {
                        // Failures and timeouts reach the callback as null, which callers must
                        // handle.
                        requestInfo.OnRecive(null);
                    }
                }
                catch (Exception) { }

                Next();
            }
        }

        static void Next()
        {
            if (queue.Count == 0)
            {
                loading = false;
                DestroyLoadObject();
                return;
            }
            // Entries run in the order Load added them.
            RequestInfo requestInfo = queue[0];
            queue.RemoveAt(0);
            loading = true;
            if (loaderObject == null)
            {
                loaderObject = new GameObject("loadObject").AddComponent<EmptyBehaviour>();
                UnityEngine.Object.DontDestroyOnLoad(loaderObject.gameObject);
            }
            if (loadCoroutine != null)
            {
                loaderObject.StopCoroutine(loadCoroutine);
            }
            loadCoroutine = loaderObject.StartCoroutine(LoadFromGD(requestInfo));
        }


        /// <summary>
        /// Parses cells from startIndex to the end, counting empty or lone carriage-return cells as
        /// 0, then trims trailing zeros; zeros between values stay. Row {"a", "1,5", "", "2", "",
        /// "\r"} gives 1.5, 0, 2, 0, 0 and returns [1.5, 0, 2].
        /// </summary>
        public static float[] GetFloatValuesFromRow(string[] row, int startIndex = 1)
        {
            // A row with no cell at or past startIndex yields an empty array.
            if (row.Length < startIndex + 1)
            {
                return new float[0];
            }
            List<float> values = new List<float>();
            for (int i = startIndex; i < row.Length; i++)
            {
                if (string.IsNullOrEmpty(row[i]) || row[i] == "\r")
                {
                    values.Add(0);
                }
                else
                {
                    // A comma decimal is turned into a dot and read the same on every device's
                    // culture; non-numeric text throws.
                    values.Add(Convert.ToSingle(row[i].Replace(',', '.'), CultureInfo.InvariantCulture));
                }
            }
            for (int i = values.Count - 1; i >= 0; i--)
            {
                if (values[i] == 0)
                {
                    values.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
            return values.ToArray();
        }

        public static int[] GetIntValuesFromRow(string[] row, int startIndex = 1)
        {
            float[] floatResult = GetFloatValuesFromRow(row, startIndex);
            int[] result = new int[floatResult.Length];
            for (int i = 0; i < floatResult.Length; i++)
            {
                // The cast truncates toward zero: 2.9 becomes 2 and -1.7 becomes -1.
                result[i] = (int)floatResult[i];
            }
            return result;
        }
    }
}
