using System;
using System.Text;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// WebUIUserProfileResponse
    /// </summary>
    [DataContract]
    public class WebUIUserProfileResponse : IEquatable<WebUIUserProfileResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="WebUIUserProfileResponse" /> class.
        /// </summary>
        public WebUIUserProfileResponse(string email = default, string firstName = default, string lastName = default, DateTime? lastLogin = default)
        {
            // Every field is optional. Null values are left out of the JSON because each member
            // sets EmitDefaultValue to false.
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            // LastLogin is read and written through SwaggerDateConverter, not the default date
            // handling.
            LastLogin = lastLogin;
        }
        
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        [DataMember(Name="email", EmitDefaultValue=false)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets FirstName
        /// </summary>
        [DataMember(Name="firstName", EmitDefaultValue=false)]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or Sets LastName
        /// </summary>
        [DataMember(Name="lastName", EmitDefaultValue=false)]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or Sets LastLogin
        /// </summary>
        [DataMember(Name="lastLogin", EmitDefaultValue=false)]
        [JsonConverter(typeof(Services.GeneralClient.SwaggerDateConverter))]
        public DateTime? LastLogin { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
              var sb = new StringBuilder();
              sb.Append("class WebUIUserProfileResponse {\n");
              sb.Append("  Email: ").Append(Email).Append("\n");
              sb.Append("  FirstName: ").Append(FirstName).Append("\n");
              sb.Append("  LastName: ").Append(LastName).Append("\n");
              // A null LastLogin appends nothing, so the label is followed by an empty value.
              sb.Append("  LastLogin: ").Append(LastLogin).Append("\n");
              sb.Append("}\n");
              return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as WebUIUserProfileResponse);
        }

        /// <summary>
        /// Returns true if WebUIUserProfileResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of WebUIUserProfileResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WebUIUserProfileResponse input)
        {
            if (input == null)
                return false;

            // Strings compare by exact, case-sensitive value, and two nulls are equal through the
            // == check. LastLogin compares the nullable DateTime, so both null is equal and only
            // one null is not.
            return 
                (
                    this.Email == input.Email ||
                    (this.Email != null &&
                    this.Email.Equals(input.Email))
                ) && 
                (
                    this.FirstName == input.FirstName ||
                    (this.FirstName != null &&
                    this.FirstName.Equals(input.FirstName))
                ) && 
                (
                    this.LastName == input.LastName ||
                    (this.LastName != null &&
                    this.LastName.Equals(input.LastName))
                ) && 
                (
                    this.LastLogin == input.LastLogin ||
                    (this.LastLogin != null &&
                    this.LastLogin.Equals(input.LastLogin))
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
                // Null fields are skipped and do not feed the hash, so an object with every field
                // null hashes to 41. Fields are added in a fixed order, so reordering them changes
                // hash values but not equality.
                int hashCode = 41;
                if (this.Email != null)
                    hashCode = hashCode * 59 + this.Email.GetHashCode();
                if (this.FirstName != null)
                    hashCode = hashCode * 59 + this.FirstName.GetHashCode();
                if (this.LastName != null)
                    hashCode = hashCode * 59 + this.LastName.GetHashCode();
                if (this.LastLogin != null)
                    hashCode = hashCode * 59 + this.LastLogin.GetHashCode();
                return hashCode;
            }
        }
    }
}
