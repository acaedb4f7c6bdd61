using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.SSO.Model
{ 
    /// <summary>
    /// Asks the sign-in service to send a password-restore letter to the e-mail.
    /// </summary>
    [DataContract]
    public class RestorePasswordRequest :  IEquatable<RestorePasswordRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePasswordRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected RestorePasswordRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePasswordRequest" /> class.
        /// </summary>
        /// <param name="email">email.</param>
        public RestorePasswordRequest(string email = default(string))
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
            var sb = new StringBuilder();
            sb.Append("class RestorePasswordRequest {\n");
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
            return this.Equals(input as RestorePasswordRequest);
        }

        /// <summary>
        /// Returns true if RestorePasswordRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of RestorePasswordRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(RestorePasswordRequest input)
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
