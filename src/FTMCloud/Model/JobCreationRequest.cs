using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Request to start a sync job on a document. It names the document by syncId and asks for a
    /// lock mode.
    /// </summary>
    [DataContract]
    public class JobCreationRequest :  IEquatable<JobCreationRequest>
    {
        /// <summary>
        /// Defines Lock
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum LockEnum
        {
            
            /// <summary>
            /// Enum Exclusive for value: exclusive
            /// </summary>
            [EnumMember(Value = "exclusive")]
            Exclusive = 1,
            
            /// <summary>
            /// Enum Readonly for value: readonly
            /// </summary>
            [EnumMember(Value = "readonly")]
            Readonly = 2,
            
            /// <summary>
            /// Enum Media for value: media
            /// </summary>
            [EnumMember(Value = "media")]
            Media = 3,
            
            /// <summary>
            /// Enum Sync for value: sync
            /// </summary>
            [EnumMember(Value = "sync")]
            Sync = 4
        }

        /// <summary>
        /// Gets or Sets Lock
        /// </summary>
        [DataMember(Name="lock", EmitDefaultValue=true)]
        public LockEnum Lock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobCreationRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected JobCreationRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="JobCreationRequest" /> class.
        /// </summary>
        /// <param name="syncId">syncId (required).</param>
        /// <param name="forkId">forkId.</param>
        /// <param name="_lock">_lock.</param>
        /// <param name="initialJournalVersion">initialJournalVersion.</param>
        /// <param name="enableSync">enableSync.</param>
        public JobCreationRequest(string syncId = default(string), string forkId = default(string), LockEnum _lock = default(LockEnum), string initialJournalVersion = default(string), bool? enableSync = default(bool?))
        {
            // to ensure "syncId" is required (not null)
            if (syncId == null)
            {
                // Only null is rejected, so an empty string gets through. Deserialization uses the
                // protected constructor and skips this check.
                throw new InvalidDataException("syncId is a required property for JobCreationRequest and cannot be null");
            }
            else
            {
                this.SyncId = syncId;
            }
            // The parameter is named _lock because "lock" is a C# keyword. The LockEnum members
            // start at 1, so the default (LockEnum)0 matches no named member. StringEnumConverter
            // then writes the number 0 instead of "exclusive", "readonly" or "media", and because
            // Lock has EmitDefaultValue=true it is always sent.
            this.Lock = _lock;
            // ForkId, InitialJournalVersion and EnableSync are optional. When they are null they
            // are left out of the JSON, so a null EnableSync is not sent at all rather than sent
            // as false.
            this.ForkId = forkId;
            this.InitialJournalVersion = initialJournalVersion;
            this.EnableSync = enableSync;
        }
        
        /// <summary>
        /// Gets or Sets SyncId
        /// </summary>
        [DataMember(Name="syncId", EmitDefaultValue=true)]
        public string SyncId { get; set; }

        /// <summary>
        /// Gets or Sets ForkId
        /// </summary>
        [DataMember(Name="forkId", EmitDefaultValue=false)]
        public string ForkId { get; set; }

        /// <summary>
        /// Gets or Sets InitialJournalVersion
        /// </summary>
        [DataMember(Name="initialJournalVersion", EmitDefaultValue=false)]
        public string InitialJournalVersion { get; set; }

        /// <summary>
        /// Gets or Sets EnableSync
        /// </summary>
        [DataMember(Name="enableSync", EmitDefaultValue=false)]
        public bool? EnableSync { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobCreationRequest {\n");
            // A null field appends nothing after its label. Lock prints its C# member name, such
            // as Exclusive, not the wire value "exclusive".
            sb.Append("  SyncId: ").Append(SyncId).Append("\n");
            sb.Append("  ForkId: ").Append(ForkId).Append("\n");
            sb.Append("  Lock: ").Append(Lock).Append("\n");
            sb.Append("  InitialJournalVersion: ").Append(InitialJournalVersion).Append("\n");
            sb.Append("  EnableSync: ").Append(EnableSync).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Output is indented JSON. Lock is written by its EnumMember string, for example
            // "lock": "readonly" for LockEnum.Readonly.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as JobCreationRequest);
        }

        /// <summary>
        /// Returns true if JobCreationRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of JobCreationRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobCreationRequest input)
        {
            // An instance never equals null.
            if (input == null)
                return false;

            // All five fields must match. Two nulls count as equal. Lock compares by numeric
            // value, and the strings compare ordinally and case-sensitively.
            return 
                (
                    this.SyncId == input.SyncId ||
                    (this.SyncId != null &&
                    this.SyncId.Equals(input.SyncId))
                ) && 
                (
                    this.ForkId == input.ForkId ||
                    (this.ForkId != null &&
                    this.ForkId.Equals(input.ForkId))
                ) && 
                (
                    this.Lock == input.Lock ||
                    (this.Lock != null &&
                    this.Lock.Equals(input.Lock))
                ) && 
                (
                    this.InitialJournalVersion == input.InitialJournalVersion ||
                    (this.InitialJournalVersion != null &&
                    this.InitialJournalVersion.Equals(input.InitialJournalVersion))
                ) && 
                (
                    this.EnableSync == input.EnableSync ||
                    (this.EnableSync != null &&
                    this.EnableSync.Equals(input.EnableSync))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // The seed is 41 and the multiplier is 59. The reference-type and nullable fields
                // are skipped when null.
                int hashCode = 41;
                // Suitable nullity checks etc, of course :)
                if (this.SyncId != null)
                    hashCode = hashCode * 59 + this.SyncId.GetHashCode();
                if (this.ForkId != null)
                    hashCode = hashCode * 59 + this.ForkId.GetHashCode();
                    // Lock is a non-nullable enum, so it is mixed in on every call. For example,
                    // with only SyncId null and ForkId null, the running value 41 becomes 41*59 +
                    // 1 = 2420 for Exclusive, before the remaining fields are added.
                    hashCode = hashCode * 59 + this.Lock.GetHashCode();
                if (this.InitialJournalVersion != null)
                    hashCode = hashCode * 59 + this.InitialJournalVersion.GetHashCode();
                if (this.EnableSync != null)
                    hashCode = hashCode * 59 + this.EnableSync.GetHashCode();
                return hashCode;
            }
        }

    }

}
