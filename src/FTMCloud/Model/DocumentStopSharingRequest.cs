using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to stop sharing a document with one email (PUT documents/sharing/{syncId}).
    /// </summary>
    [DataContract]
    public class DocumentStopSharingRequest : IEquatable<DocumentStopSharingRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentStopSharingRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentStopSharingRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentStopSharingRequest" /> class.
        /// </summary>
        /// <param name="email">email.</param>
        public DocumentStopSharingRequest(string email = default(string))
        {
            this.Email = email;
        }
        
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email", EmitDefaultValue=false)]
        public string Email { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentStopSharingRequest {\n");
            sb.Append("  Email: ").Append(Email).Append("\n");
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
            return this.Equals(input as DocumentStopSharingRequest);
        }

        /// <summary>
        /// Returns true if DocumentStopSharingRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentStopSharingRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentStopSharingRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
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
                return hashCode;
            }
        }
    }
}
