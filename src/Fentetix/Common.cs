using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Fentetix
{
    public static class Common
    {
        /// <summary>
        /// Seeded from a new GUID hash, so runs do not share a sequence.
        /// </summary>
        static System.Random _random = new System.Random(System.Guid.NewGuid().GetHashCode());

        public static string AppVersion
        {
            get
            {
                return UnityEngine.Application.version;
            }
        }

        /// <summary>
        /// Shuffle the array
        /// </summary>
        /// <param name="array">Array.</param>
        public static void Shuffle<T>(T[] array)
        {
            int n = array.Length;
            for (int i = 0; i < n; i++)
            {
                // The scaled value stays below n - i,
                //     so we will not go past the end of the array.
                int r = i + (int)(_random.NextDouble() * (n - i));
                T t = array[r];
                array[r] = array[i];
                array[i] = t;
            }
        }

        /// <summary>
        /// Determines if the strings contains only the characters 0 - 9
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsDigitsOnly(string str)
        {
            // An empty string returns true. Only ASCII digits pass.
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the string is composed only of the char zero
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsAllZeros(string str)
        {
            // An empty string returns true.
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != '0')
                    return false;
            }

            return true;
        }

        public static int CountArray(int[] intArray)
        {
            int result = 0;

            for (int i = 0; i < intArray.Length; i++)
            {
                // Unchecked addition, so a large sum overflows and wraps.
                result += intArray[i];
            }

            return result;
        }

        /// <summary>
        /// Array.copy throws an exception if the source and destination are different lengths. This one corrects that.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void SafeArrayCopy(Array source, Array destination)
        {
            if (source != null && destination != null)
            {
                // Copies only the shorter length. Extra destination elements are left untouched.
                int length = (source.Length < destination.Length ? source.Length : destination.Length);
                System.Array.Copy(source, destination, length);
            }
        }

        public static DateTime FromUnixTime(long unixTime)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Treats the value as seconds and returns it in UTC.
            return epoch.AddSeconds(unixTime);
        }

        public static long ToUnixTime(DateTime date)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A date of Unspecified kind is treated as local time by ToUniversalTime. Fractions
            // are rounded by Convert.ToInt64.
            return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalSeconds);
        }

        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // Assumes min is not above max. If it is, min is returned.
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }

}
