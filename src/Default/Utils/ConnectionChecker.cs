/*
 * Runs a one-off background check from static code. Check adds an EmptyBehaviour to a new
 * GameObject so a coroutine can run, and the coroutine requests SynchronizedTime's server address.
 * Once the request finishes, the coroutine destroys that object and calls onSuccess when the
 * request has no error, otherwise onFail; either callback may be null.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Default.Utils
{
    /// <summary>
    /// Asks the game's time server once, in the background, whether the network is there.
    /// </summary>
    public static class ConnectionChecker
    {
        public static void Check(Action onSuccess, Action onFail)
        {
            EmptyBehaviour checker = new GameObject(typeof(ConnectionChecker).Name).AddComponent<EmptyBehaviour>();
            checker.StartCoroutine(CheckRoutine(checker.gameObject, onSuccess, onFail));
        }

        private static IEnumerator CheckRoutine(GameObject checker, Action onSuccess, Action onFail)
        {
            WWW request = new WWW(SynchronizedTime.ServerAddress);
            yield return request;
            // The host object has served its purpose once the request is done, so it goes before
            // the callbacks run and a callback that throws can't leave it behind.
            UnityEngine.Object.Destroy(checker);
            if (request.error == null)
            {
                onSuccess?.Invoke();
            }
            else
            {
                onFail?.Invoke();
            }
        }
    }
}
