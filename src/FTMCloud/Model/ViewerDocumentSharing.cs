using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Sync.JALTALOR.FTMCloud.Model
{ 
    /// <summary>
    /// One viewer's sharing record for a document. JSON input goes through the protected
    /// parameterless constructor marked JsonConstructor, so the email check and the Invited and
    /// None defaults do not run there. Email, Status and Accepted can therefore be null after
    /// deserialization. Both enums start at 1, so 0 matches no member. Accepted's "false" and
    /// "true" are enum values, not JSON booleans.
    /// </summary>
    [DataContract]
    public class ViewerDocumentSharing : IEquatable<ViewerDocumentSharing>
    { 
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            /// <summary>
            /// Enum InvitedEnum for invited
            /// </summary>
            [EnumMember(Value = "invited")]
            Invited = 1,
            /// <summary>
            /// Enum JoinedEnum for joined
            /// </summary>
            [EnumMember(Value = "joined")]
            Joined = 2,
            /// <summary>
            /// Enum RejectedEnum for rejected
            /// </summary>
            [EnumMember(Value = "rejected")]
            Rejected = 3,
            /// <summary>
            /// Enum PendingEnum for pending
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
        /// Gets or Sets Accepted
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AcceptedEnum
        {
            /// <summary>
            /// Enum NoneEnum for none
            /// </summary>
            [EnumMember(Value = "none")]
            None = 1,
            /// <summary>
            /// Enum FalseEnum for false
            /// </summary>
            [EnumMember(Value = "false")]
            False = 2,
            /// <summary>
            /// Enum TrueEnum for true
            /// </summary>
            [EnumMember(Value = "true")]
            True = 3
        }

        /// <summary>
        /// Gets or Sets Accepted
        /// </summary>
        [DataMember(Name="accepted", EmitDefaultValue=false)]
        public AcceptedEnum? Accepted { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerDocumentSharing" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ViewerDocumentSharing() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerDocumentSharing" /> class.
        /// </summary>
        /// <param name="email">Email (required).</param>
        /// <param name="viewerId">ViewerId.</param>
        /// <param name="alias">Alias.</param>
        /// <param name="status">Status (default to StatusEnum.Invited).</param>
        /// <param name="accepted">Accepted (default to AcceptedEnum.None).</param>
        /// <param name="acceptedModify">AcceptedModify.</param>
        /// <param name="docViewedDate">DocViewedDate.</param>
        public ViewerDocumentSharing(string email = null, string viewerId = null, string alias = null, StatusEnum? status = StatusEnum.Invited, AcceptedEnum? accepted = AcceptedEnum.None, DateTime? acceptedModify = default(DateTime?), DateTime? docViewedDate = default(DateTime?))
        {
            // to ensure "email" is required (not null)
            if (email == null)
            {
                // Only null is rejected; an empty email is accepted. InvalidDataException comes
                // from System.IO, so callers catching ArgumentException will not see it.
                throw new InvalidDataException("email is a required property for ViewerDocumentSharing and cannot be null");
            }
            else
            {
                // Email alone has EmitDefaultValue=true. If it is later set to null, the JSON
                // carries "email": null instead of leaving the key out.
                this.Email = email;
            }
            this.ViewerId = viewerId;
            this.Alias = alias;
            // use default value if no "status" provided
            if (status == null)
            {
                // The parameter already defaults to Invited, so this branch runs only when a
                // caller passes null explicitly. The result is the same either way.
                this.Status = StatusEnum.Invited;
            }
            else
            {
                this.Status = status;
            }
            // use default value if no "accepted" provided
            if (accepted == null)
            {
                // An explicit null for accepted likewise becomes None rather than staying null.
                this.Accepted = AcceptedEnum.None;
            }
            else
            {
                this.Accepted = accepted;
            }
            this.AcceptedModify = acceptedModify;
            this.DocViewedDate = docViewedDate;
        }
        
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email", EmitDefaultValue=true)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets ViewerId
        /// </summary>
        [DataMember(Name="viewerId", EmitDefaultValue=false)]
        public string ViewerId { get; set; }

        /// <summary>
        /// Gets or Sets Alias
        /// </summary>
        [DataMember(Name="alias", EmitDefaultValue=false)]
        public string Alias { get; set; }

        /// <summary>
        /// Gets or Sets AcceptedModify
        /// </summary>
        [DataMember(Name="acceptedModify", EmitDefaultValue=false)]
        public DateTime? AcceptedModify { get; set; }

        /// <summary>
        /// Gets or Sets DocViewedDate
        /// </summary>
        [DataMember(Name="docViewedDate", EmitDefaultValue=false)]
        public DateTime? DocViewedDate { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Enums print their member names, such as Invited, not the lowercase wire values.
            // DateTime? values print in the current culture's format.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ViewerDocumentSharing {\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
            sb.Append("  ViewerId: ").Append(ViewerId).Append("\n");
            sb.Append("  Alias: ").Append(Alias).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Accepted: ").Append(Accepted).Append("\n");
            sb.Append("  AcceptedModify: ").Append(AcceptedModify).Append("\n");
            sb.Append("  DocViewedDate: ").Append(DocViewedDate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // StringEnumConverter writes Status and Accepted as their EnumMember strings. For
            // example, Joined becomes "joined", and True becomes the string "true" rather than a
            // JSON boolean.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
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
 

            // Strings compare ordinally and case-sensitively, so emails that differ only in letter
            // case are unequal. DateTime equality compares ticks only, so equal ticks with a
            // different Kind still match.
            return 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
                ) && 
                (
                    this.ViewerId == input.ViewerId ||
                    (this.ViewerId != null &&
                    this.ViewerId.Equals(input.ViewerId))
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
                ) && 
                (
                    this.Accepted == input.Accepted ||
                    (this.Accepted != null &&
                    this.Accepted.Equals(input.Accepted))
                ) && 
                (
                    this.AcceptedModify == input.AcceptedModify ||
                    (this.AcceptedModify != null &&
                    this.AcceptedModify.Equals(input.AcceptedModify))
                ) && 
                (
                    this.DocViewedDate == input.DocViewedDate ||
                    (this.DocViewedDate != null &&
                    this.DocViewedDate.Equals(input.DocViewedDate))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // An enum contributes its underlying number; Status Joined adds 2 at its step, as h ×
            // 59 + 2. String hash codes are not guaranteed stable across processes, so these
            // hashes must not be stored or sent.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.Email != null)
                    hashCode = hashCode * 59 + this.Email.GetHashCode();
                if (this.ViewerId != null)
                    hashCode = hashCode * 59 + this.ViewerId.GetHashCode();
                if (this.Alias != null)
                    hashCode = hashCode * 59 + this.Alias.GetHashCode();
                if (this.Status != null)
                    hashCode = hashCode * 59 + this.Status.GetHashCode();
                if (this.Accepted != null)
                    hashCode = hashCode * 59 + this.Accepted.GetHashCode();
                if (this.AcceptedModify != null)
                    hashCode = hashCode * 59 + this.AcceptedModify.GetHashCode();
                if (this.DocViewedDate != null)
                    hashCode = hashCode * 59 + this.DocViewedDate.GetHashCode();
                // Every field is settable. Changing one after insertion into a dictionary or set
                // leaves the entry under a stale hash.
                return hashCode;
            }
        }

    }

}
