using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// Reply to a job status change, with the resulting version and fork id. Both are optional
    /// strings.
    /// </summary>
    [DataContract]
    public class JobChangeStatusResponse :  IEquatable<JobChangeStatusResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobChangeStatusResponse" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        /// <param name="forkId">forkId.</param>
        public JobChangeStatusResponse(string version = default(string), string forkId = default(string))
        {
            // No validation is done. Either value may be null, and null values are left out of the
            // JSON because EmitDefaultValue=false.
            this.Version = version;
            this.ForkId = forkId;
        }
        
        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name="version", EmitDefaultValue=false)]
        public string Version { get; set; }

        /// <summary>
        /// Gets or Sets ForkId
        /// </summary>
        [DataMember(Name="forkId", EmitDefaultValue=false)]
        public string ForkId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class JobChangeStatusResponse {\n");
            // A null field appends nothing, which leaves the label followed by an empty value.
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  ForkId: ").Append(ForkId).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as JobChangeStatusResponse);
        }

        /// <summary>
        /// Returns true if JobChangeStatusResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of JobChangeStatusResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(JobChangeStatusResponse input)
        {
            if (input == null)
                return false;

            // Both fields must match. Two nulls count as equal, and strings compare ordinally.
            return 
                (
                    this.Version == input.Version ||
                    (this.Version != null &&
                    this.Version.Equals(input.Version))
                ) && 
                (
                    this.ForkId == input.ForkId ||
                    (this.ForkId != null &&
                    this.ForkId.Equals(input.ForkId))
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
                // Only the fields that are not null are mixed in. For example, if only Version is
                // set, the result is 41*59 + Version.GetHashCode().
                int hashCode = 41;
                // Suitable nullity checks etc, of course :)
                if (this.Version != null)
                    hashCode = hashCode * 59 + this.Version.GetHashCode();
                if (this.ForkId != null)
                    hashCode = hashCode * 59 + this.ForkId.GetHashCode();
                return hashCode;
            }
        }

    }

}
