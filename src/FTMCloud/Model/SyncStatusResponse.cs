using System;
using System.Linq;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Value model for one synchronised change. Equality covers all seven members, so two changes
    /// are equal only when every member matches, including ValuesData.
    /// </summary>
    [DataContract]
    public class SyncStatusResponse : IEquatable<SyncStatusResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncStatusResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SyncStatusResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncStatusResponse" /> class.
        /// </summary>
        /// <param name="version">Version (required).</param>
        /// <param name="internalVersion">InternalVersion (required) (default to 0).</param>
        /// <param name="time">Time (required) (default to 0).</param>
        /// <param name="type">Type (required) (default to 0).</param>
        /// <param name="tableName">TableName (required).</param>
        /// <param name="oID">OID (required) (default to 0).</param>
        /// <param name="valuesData">ValuesData (required).</param>
        public SyncStatusResponse(string version = default(string), int internalVersion = default(int), long time = default(long), int type = default(int), string tableName = default(string), long oID = default(long), Object valuesData = default(Object))
        {
            // to ensure "version" is required (not null)
            if (version == null) {
                // Null is rejected, but an empty string passes. Deserialization goes through the
                // protected constructor, so this check does not run for records read from JSON.
                throw new InvalidDataException("version is a required property for SyncStatusResponse and cannot be null");
            }
            else
            {
                this.Version = version;
            }
            // Value-type members have no null check. A missing argument gives 0, which is stored
            // like any other value.
            this.InternalVersion = internalVersion;
            this.Time = time;
            this.Type = type;
            // to ensure "tableName" is required (not null)
            if (tableName == null) {
                throw new InvalidDataException("tableName is a required property for SyncStatusResponse and cannot be null");
            }
            else
            {
                this.TableName = tableName;
            }
            this.OID = oID;
            // to ensure "valuesData" is required (not null)
            if (valuesData == null) {
                // Only null is rejected here. ValuesData is an Object, so any type, including a
                // boxed number or an empty collection, is accepted.
                throw new InvalidDataException("valuesData is a required property for SyncStatusResponse and cannot be null");
            }
            else
            {
                this.ValuesData = valuesData;
            }
        }
        
        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name="Version", EmitDefaultValue=true)]
        public string Version { get; set; }

        /// <summary>
        /// Gets or Sets InternalVersion
        /// </summary>
        [DataMember(Name="InternalVersion", EmitDefaultValue=true)]
        public int InternalVersion { get; set; }

        /// <summary>
        /// Gets or Sets Time
        /// </summary>
        [DataMember(Name="Time", EmitDefaultValue=true)]
        public long Time { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="Type", EmitDefaultValue=true)]
        public int Type { get; set; }

        /// <summary>
        /// Gets or Sets TableName
        /// </summary>
        [DataMember(Name="TableName", EmitDefaultValue=true)]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or Sets OID
        /// </summary>
        [DataMember(Name="OID", EmitDefaultValue=true)]
        public long OID { get; set; }

        /// <summary>
        /// Gets or Sets ValuesData
        /// </summary>
        [DataMember(Name="ValuesData", EmitDefaultValue=true)]
        public Object ValuesData { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SyncStatusResponse {\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  InternalVersion: ").Append(InternalVersion).Append("\n");
            sb.Append("  Time: ").Append(Time).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  TableName: ").Append(TableName).Append("\n");
            sb.Append("  OID: ").Append(OID).Append("\n");
            // Append calls ValuesData's own ToString, so a type that does not override it prints
            // only its type name.
            sb.Append("  ValuesData: ").Append(ValuesData).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialization writes the names from the DataMember attributes, here with a capital
            // first letter. Because EmitDefaultValue is true, zero and null values are still
            // written out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SyncStatusResponse);
        }

        /// <summary>
        /// Returns true if SyncStatusResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of SyncStatusResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SyncStatusResponse input)
        {
            if (input == null)
                return false;

            // For string members, == already compares by value. For ValuesData, == compares
            // references, and the Equals after it uses whatever equality the runtime type defines.
            return 
                (
                    this.Version == input.Version ||
                    (this.Version != null &&
                    this.Version.Equals(input.Version))
                ) && 
                (
                    this.InternalVersion == input.InternalVersion ||
                    (this.InternalVersion != null &&
                    this.InternalVersion.Equals(input.InternalVersion))
                ) && 
                (
                    this.Time == input.Time ||
                    (this.Time != null &&
                    this.Time.Equals(input.Time))
                ) && 
                (
                    this.Type == input.Type ||
                    (this.Type != null &&
                    this.Type.Equals(input.Type))
                ) && 
                (
                    this.TableName == input.TableName ||
                    (this.TableName != null &&
                    this.TableName.Equals(input.TableName))
                ) && 
                (
                    this.OID == input.OID ||
                    (this.OID != null &&
                    this.OID.Equals(input.OID))
                ) && 
                (
                    this.ValuesData == input.ValuesData ||
                    (this.ValuesData != null &&
                    this.ValuesData.Equals(input.ValuesData))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each present member folds in as hash = hash * 59 + memberHash, starting from 41.
            // With one member whose hash is 3, the result is 41 * 59 + 3 = 2422. Overflow wraps
            // instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.Version != null)
                    hashCode = hashCode * 59 + this.Version.GetHashCode();
                // An int is never null, so this test always passes and the member always adds to
                // the hash.
                if (this.InternalVersion != null)
                    hashCode = hashCode * 59 + this.InternalVersion.GetHashCode();
                if (this.Time != null)
                    hashCode = hashCode * 59 + this.Time.GetHashCode();
                if (this.Type != null)
                    hashCode = hashCode * 59 + this.Type.GetHashCode();
                if (this.TableName != null)
                    hashCode = hashCode * 59 + this.TableName.GetHashCode();
                if (this.OID != null)
                    hashCode = hashCode * 59 + this.OID.GetHashCode();
                // The hash depends on ValuesData's hash. Changing ValuesData, or any other member,
                // after the object is stored in a hashed collection can make it impossible to find
                // again.
                if (this.ValuesData != null)
                    hashCode = hashCode * 59 + this.ValuesData.GetHashCode();
                return hashCode;
            }
        }

    }

}
