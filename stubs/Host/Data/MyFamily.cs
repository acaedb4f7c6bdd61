// Stands in for the host program (MyFamily.Shared): the person, fact, place, date and name types and the
// historical-weather manager types the sync engine uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MyFamily.Shared.HistoricalWeather;
using MyFamily.Shared.Interfaces;

namespace MyFamily.Shared.Interfaces
{
    public struct FactID : IEquatable<FactID>
    {
        private readonly int _value;

        public FactID(int value)
        {
            _value = value;
        }

        public static explicit operator int(FactID id) => id._value;
        public static explicit operator FactID(int value) => new FactID(value);
        public static bool operator ==(FactID a, FactID b) => a._value == b._value;
        public static bool operator !=(FactID a, FactID b) => a._value != b._value;
        public bool Equals(FactID other) => _value == other._value;
        public override bool Equals(object obj) => obj is FactID other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();
    }

    public struct FactTypeID : IEquatable<FactTypeID>
    {
        private readonly int _value;

        public FactTypeID(int value)
        {
            _value = value;
        }

        public static explicit operator int(FactTypeID id) => id._value;
        public static explicit operator FactTypeID(int value) => new FactTypeID(value);
        public bool Equals(FactTypeID other) => _value == other._value;
        public override bool Equals(object obj) => obj is FactTypeID other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();
    }

    public enum DateModifier
    {
        None,
        About,
        Before,
        After,
    }

    public interface IDate
    {
        int? Year { get; }
        int? Month { get; }
        int? Day { get; }
        DateModifier Modifier { get; }
    }

    public interface IPlace
    {
        string Name { get; }
        /// <summary>In radians.</summary>
        float? Latitude { get; }
        /// <summary>In radians.</summary>
        float? Longitude { get; }
    }

    public interface IFactType
    {
        FactTypeID ID { get; }
        string Name { get; }
    }

    public interface IFact
    {
        FactID ID { get; }
        IFactType Type { get; }
        IDate Date { get; }
        IPlace Place { get; }
    }

    /// <summary>What a HistoryList entry is about.</summary>
    public enum HistoryEntryType
    {
        People,
        Place,
        Media,
        Source,
    }

    public interface IPersonName
    {
        string GivenName { get; }
        string FamilyName { get; }
        string NameSuffix { get; }
    }
}

namespace MyFamily.Shared.HistoricalWeather
{
    public enum HistoricalWeatherStatus
    {
        Succeeded,
        InvalidInput,
        ServiceFailure,
        OnlineServiceUnavailable,
    }

    public interface IHistoricalWeatherResponse
    {
        FactID FactId { get; }
        HistoricalWeatherStatus Status { get; }
        string HistoricalWeather { get; }
    }

    /// <summary>What the host asks of the historical weather of facts.</summary>
    public interface IHistoricalWeatherManager
    {
        bool IsEnabled { get; }
        Task<bool> TryEnable();
        void SetConnectionManager(object connectionManagerObject);
        Task<IEnumerable<IHistoricalWeatherResponse>> GetHistoricalWeather(IEnumerable<IFact> facts);
        void ShowHistoricalWeatherNotFound(IFact fact);
        void ShowHistoricalWeatherWindow(IFact fact);
    }
}

namespace MyFamily.Shared
{
    public class PersonName : IPersonName
    {
        public PersonName(string givenName, string familyName, string nameSuffix)
        {
            GivenName = givenName;
            FamilyName = familyName;
            NameSuffix = nameSuffix;
        }

        public string GivenName { get; }
        public string FamilyName { get; }
        public string NameSuffix { get; }

        /// <summary>Given names, family name and suffix, as "John Henry Smith Jr.".</summary>
        public string FullName => string.Join(" ", new[] { GivenName, FamilyName, NameSuffix }.Where(p => !string.IsNullOrEmpty(p)));
    }

    /// <summary>Splits a full name as <see cref="PersonName.FullName"/> writes it: given names, family name, suffix.</summary>
    public class NameAuthority
    {
        private static readonly string[] Suffixes = { "Jr", "Sr", "II", "III", "IV" };

        /// <summary>Raised when a name has nothing to split; the name then has empty parts.</summary>
        public event EventHandler ParseFailure;

        public IPersonName ParseName(string fullName)
        {
            if (fullName == null)
                throw new ArgumentNullException(nameof(fullName));
            var words = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (words.Count == 0)
            {
                ParseFailure?.Invoke(this, EventArgs.Empty);
                return new PersonName(string.Empty, string.Empty, string.Empty);
            }
            var suffix = string.Empty;
            if (words.Count > 1 && Suffixes.Contains(words[words.Count - 1].TrimEnd('.')))
            {
                suffix = words[words.Count - 1];
                words.RemoveAt(words.Count - 1);
            }
            var family = words[words.Count - 1];
            return new PersonName(string.Join(" ", words.Take(words.Count - 1)), family, suffix);
        }
    }
}
