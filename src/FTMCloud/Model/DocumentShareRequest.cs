using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to share a document (POST documents/sharing/{syncId}).
    /// </summary>
    [DataContract]
    public class DocumentShareRequest : IEquatable<DocumentShareRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentShareRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentShareRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentShareRequest" /> class.
        /// </summary>
        /// <param name="emails">emails.</param>
        /// <param name="invitations">invitations.</param>
        public DocumentShareRequest(List<string> emails = default(List<string>), List<PersonalizedInvitation> invitations = default(List<PersonalizedInvitation>))
        {
            this.Emails = emails;
            this.Invitations = invitations;
        }
        
        /// <summary>
        /// Gets or Sets Emails
        /// </summary>
        [DataMember(Name="emails", EmitDefaultValue=false)]
        public List<string> Emails { get; set; }

        /// <summary>
        /// Gets or Sets Invitations
        /// </summary>
        [DataMember(Name="invitations", EmitDefaultValue=false)]
        public List<PersonalizedInvitation> Invitations { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentShareRequest {\n");
            sb.Append("  Emails: ").Append(Emails).Append("\n");
            sb.Append("  Invitations: ").Append(Invitations).Append("\n");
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
            return this.Equals(input as DocumentShareRequest);
        }

        /// <summary>
        /// Returns true if DocumentShareRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentShareRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentShareRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Emails == input.Emails ||
                    this.Emails != null &&
                    input.Emails != null &&
                    this.Emails.SequenceEqual(input.Emails)
                ) && 
                (
                    this.Invitations == input.Invitations ||
                    this.Invitations != null &&
                    input.Invitations != null &&
                    this.Invitations.SequenceEqual(input.Invitations)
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
                if (this.Emails != null)
                    hashCode = hashCode * 59 + this.Emails.GetHashCode();
                if (this.Invitations != null)
                    hashCode = hashCode * 59 + this.Invitations.GetHashCode();
                return hashCode;
            }
        }
    }
}
