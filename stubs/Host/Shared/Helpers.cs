// Stand-in for the host program (FTM.Shared.Helpers): secure-string conversions, a disposable
// that runs an action, and small collection and enum helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Security;

namespace FTM.Shared.Helpers
{
    public static class SecureStringHelper
    {
        public static SecureString StringToSecureString(string value)
        {
            var secure = new SecureString();
            foreach (var c in value ?? "")
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>The plain text of a secure string (it then stands in memory as a normal string).</summary>
        public static string DangerousSecureStringToString(SecureString value)
        {
            if (value == null)
                return null;
            var ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }

    /// <summary>Runs the given action once, on the first Dispose.</summary>
    public class DelegateDisposableEntity : IDisposable
    {
        private Action _onDispose;

        public DelegateDisposableEntity(Action onDispose = null)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            System.Threading.Interlocked.Exchange(ref _onDispose, null)?.Invoke();
        }
    }

    public static class CollectionHelper
    {
        /// <summary>The items in order, in arrays of <paramref name="chunkSize"/> items (the last may be shorter).</summary>
        public static IEnumerable<T[]> SplitIntoChunks<T>(this T[] items, int chunkSize)
        {
            for (int i = 0; i < items.Length; i += chunkSize)
                yield return items.Skip(i).Take(chunkSize).ToArray();
        }
    }

    public static class EnumHelper
    {
        /// <summary>The name an enum value has on the wire ([EnumMember(Value)]), else its own name.</summary>
        public static string GetNameByAttribute(this Enum value)
        {
            var name = value.ToString();
            var member = value.GetType().GetField(name)?.GetCustomAttribute<EnumMemberAttribute>();
            return member?.Value ?? name;
        }
    }
}
