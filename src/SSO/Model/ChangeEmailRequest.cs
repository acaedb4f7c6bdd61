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
    /// The body of email/change. Nothing in the engine reads or fills its fields.
    /// </summary>
    [DataContract]
    public class ChangeEmailRequest :  IEquatable<ChangeEmailRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeEmailRequest" /> class.
        /// </summary>
        public ChangeEmailRequest()
        {
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ChangeEmailRequest {\n");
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
            return this.Equals(input as ChangeEmailRequest);
        }

        /// <summary>
        /// Returns true if ChangeEmailRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of ChangeEmailRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ChangeEmailRequest input)
        {
            if (input == null)
                return false;

            return true;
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
                return hashCode;
            }
        }

    }

}
