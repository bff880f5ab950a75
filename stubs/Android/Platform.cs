// Stand-in for Android.OS, Android.Runtime, Android.Manifest, Java.Lang and Java.Security.
using System;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
        private readonly JsonNode value;

        public Object()
        {
        }

        internal Object(JsonNode value)
        {
            this.value = value;
        }

        public static explicit operator string(Object o)
        {
            return o.value.GetValue<string>();
        }

        public static explicit operator int(Object o)
        {
            return o.value.GetValue<int>();
        }
    }
}

namespace Java.Security
{
    public class SecureRandom
    {
        public void NextBytes(byte[] bytes)
        {
            RandomNumberGenerator.Fill(bytes);
        }
    }
}
