using System;
using System.Linq;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
namespace Sync.JALTALOR.VELBELIOCloud.Model
{
    /// <summary>
    /// A document-sharing entry keyed by email, with an optional alias and a sharing status.
    /// </summary>
    [DataContract]
    public class ViewerDocumentSharing : IEquatable<ViewerDocumentSharing>
    { 
        /// <summary>
        /// Defines Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum Invited for value: invited
            /// </summary>
            [EnumMember(Value = "invited")]
            Invited = 1,
            
            /// <summary>
            /// Enum Joined for value: joined
            /// </summary>
            [EnumMember(Value = "joined")]
            Joined = 2,
            
            /// <summary>
            /// Enum Rejected for value: rejected
            /// </summary>
            [EnumMember(Value = "rejected")]
            Rejected = 3,
            
            /// <summary>
            /// Enum Pending for value: pending
            /// </summary>
            [EnumMember(Value = "pending")]
            Pending = 4            
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="status", EmitDefaultValue=false)]
        public StatusEnum? Status { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerDocumentSharing" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ViewerDocumentSharing() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerDocumentSharing" /> class.
        /// </summary>
        /// <param name="email">Email (required).</param>
        /// <param name="alias">Alias.</param>
        /// <param name="status">Status (default to StatusEnum.Invited).</param>
        public ViewerDocumentSharing(string email = default(string), string alias = default(string), StatusEnum? status = StatusEnum.Invited)
        {
            // to ensure "email" is required (not null)
            if (email == null) {
                // Null is rejected, but an empty string passes. An object read from JSON skips
                // this check, because the protected constructor is used for deserialization.
                throw new InvalidDataException("email is a required property for ViewerDocumentSharing and cannot be null");
            }
            else
            {
                this.Email = email;
            }
            this.Alias = alias;
            // use default value if no "status" provided
            if (status == null)
            {
                this.Status = StatusEnum.Invited;
            }
            else
            {
                this.Status = status;
            }
        }
        
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email", EmitDefaultValue=true)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets Alias
        /// </summary>
        [DataMember(Name="alias", EmitDefaultValue=false)]
        public string Alias { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class ViewerDocumentSharing {\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  Alias: ").Append(Alias).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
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
            return this.Equals(input as ViewerDocumentSharing);
        }

        /// <summary>
        /// Returns true if ViewerDocumentSharing instances are equal
        /// </summary>
        /// <param name="input">Instance of ViewerDocumentSharing to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ViewerDocumentSharing input)
        {
            if (input == null)
                return false;

            // Email and Alias are compared with case-sensitive, ordinal string equality. Two
            // addresses that differ only in letter case are not equal.
            return 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
                ) && 
                (
                    this.Alias == input.Alias ||
                    (this.Alias != null &&
                    this.Alias.Equals(input.Alias))
                ) && 
                (
                    this.Status == input.Status ||
                    (this.Status != null &&
                    this.Status.Equals(input.Status))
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
                int hashCode = 41;
                if (this.Email != null)
                    hashCode = hashCode * 59 + this.Email.GetHashCode();
                if (this.Alias != null)
                    hashCode = hashCode * 59 + this.Alias.GetHashCode();
                // A nullable enum hashes by its underlying number. A null Status is skipped, so it
                // does not affect the hash.
                if (this.Status != null)
                    hashCode = hashCode * 59 + this.Status.GetHashCode();
                return hashCode;
            }
        }

    }

}
