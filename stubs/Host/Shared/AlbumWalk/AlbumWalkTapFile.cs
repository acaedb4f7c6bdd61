// Stand-in for the host program (FTM.Shared.AlbumWalk, FTM.Shared.AlbumWalk.Utils): the tap file
// format constants and the reading of tap data from the gallery's node properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using FTM.Shared.AlbumWalk.Interfaces;
using FTM.Shared.AlbumWalk.SerializationModels;

namespace FTM.Shared.AlbumWalk
{
    public static class AlbumWalkTapFile
    {
        /// <summary>The tap format version the program writes.</summary>
        public const string CurrentTAPSpecificationSupportVersion = "1.0";

        /// <summary>Media files in a tap file carry their extensions ("image.jpeg").</summary>
        public static bool UseMediaFileExtensions => true;

        /// <summary>Background music bundled with the program, by name (this stand-in bundles none).</summary>
        public static IDictionary<string, string> MappedBgMusicNames { get; } = new Dictionary<string, string>();
    }
}

namespace FTM.Shared.AlbumWalk.Utils
{
    public static class AlbumWalkDeserializationUtils
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// Sets the object's properties from a node's property values: each public settable
        /// property from the value under its camel-case name, then each (property, value key,
        /// type) entry of <paramref name="additionalPropertyMapping"/> from the value under that key.
        /// Values are plain text or JSON; a value that does not convert leaves the property as it was.
        /// </summary>
        public static T InitializeJsPropFromValues<T, TValue>(T objToInit, IDictionary<string, TValue> values,
            IList<(string streamName, string type, Type typeConverter)> additionalPropertyMapping = null) where T : class
        {
            if (objToInit == null || values == null)
                return objToInit;

            var properties = objToInit.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite).ToList();
            var mapping = properties.Select(p => (p, char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), p.PropertyType)).ToList();
            foreach (var (streamName, key, type) in additionalPropertyMapping ?? Array.Empty<(string, string, Type)>())
            {
                var property = properties.FirstOrDefault(p => p.Name == streamName);
                if (property != null)
                    mapping.Add((property, key, type));
            }

            foreach (var (property, key, type) in mapping)
            {
                if (!values.TryGetValue(key, out var raw) || raw == null)
                    continue;
                var text = raw is string s ? s : Convert.ToString(raw, CultureInfo.InvariantCulture);
                if (TryConvert(text, type, out var value) && property.PropertyType.IsAssignableFrom(value?.GetType() ?? property.PropertyType))
                    property.SetValue(objToInit, value);
            }
            return objToInit;
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (target == typeof(string))
                    value = text;
                else if (target.IsPrimitive || target == typeof(decimal))
                    value = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                else if (target == typeof(DateTime))
                    value = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                else
                    value = JsonSerializer.Deserialize(text, ConcreteType(target), JsonOptions);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is JsonException || ex is NotSupportedException)
            {
                return false;
            }
        }

        // Interfaces of the tap model are read as their classes; lists of them as lists of the classes.
        private static Type ConcreteType(Type type)
        {
            if (type == typeof(IAWTapMetaPerson))
                return typeof(AWTapMetaPerson);
            if (type == typeof(IAWTapRelatedMetaPerson))
                return typeof(AWTapRelatedMetaPerson);
            if (type.IsInterface && type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
                return typeof(List<>).MakeGenericType(ConcreteType(type.GetGenericArguments()[0]));
            return type;
        }
    }
}
