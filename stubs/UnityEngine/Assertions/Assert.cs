// Stands in for UnityEngine.Assertions.Assert (the game only imports the namespace).
using System;

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                throw new Exception("Assertion failed. " + (message ?? "Value was False"));
            }
        }
    }
}
