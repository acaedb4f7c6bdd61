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
    /// The body of subscription/verify-auth. Nothing in the engine reads or fills its fields.
    /// </summary>
    [DataContract]
    public class GetGarriVikStoreURLRequest :  IEquatable<GetGarriVikStoreURLRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetGarriVikStoreURLRequest" /> class.
        /// </summary>
        public GetGarriVikStoreURLRequest()
        {
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetGarriVikStoreURLRequest {\n");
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
            return this.Equals(input as GetGarriVikStoreURLRequest);
        }

        /// <summary>
        /// Returns true if GetGarriVikStoreURLRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of GetGarriVikStoreURLRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetGarriVikStoreURLRequest input)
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
