using System;

namespace Dorlezo.Util
{
    /// <summary>
    /// Checks that report a failure on the error output with its message and then carry on; they
    /// don't throw.
    /// </summary>
    public static class Assert
    {
        public static void True(bool condition, string message = null)
        {
            if (!condition) Fail("expected true", message);
        }

        public static void False(bool condition, string message = null)
        {
            if (condition) Fail("expected false", message);
        }

        public static void NotNull(object value, string message = null)
        {
            if (value == null) Fail("expected a value, got null", message);
        }

        public static void Null(object value, string message = null)
        {
            if (value != null) Fail("expected null, got " + value, message);
        }

        public static void Equal(object expected, object actual, string message)
        {
            if (!Equals(expected, actual)) Fail("expected " + expected + ", got " + actual, message);
        }

        private static void Fail(string what, string message)
        {
            Console.Error.WriteLine("Assertion failed (" + what + ")" + (message == null ? "" : ": " + message));
        }
    }
}
