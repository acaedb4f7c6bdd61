using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET documents/{syncId}/status: whether the document still exists on the server.
    /// </summary>
    [DataContract]
    public class DocumentGetStatusResponse : IEquatable<DocumentGetStatusResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentGetStatusResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentGetStatusResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentGetStatusResponse" /> class.
        /// </summary>
        /// <param name="exists">exists.</param>
        public DocumentGetStatusResponse(bool? exists = default(bool?))
        {
            this.Exists = exists;
        }
        
        /// <summary>
        /// Gets or Sets Exists
        /// </summary>
        [DataMember(Name="exists", EmitDefaultValue=false)]
        public bool? Exists { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentGetStatusResponse {\n");
            sb.Append("  Exists: ").Append(Exists).Append("\n");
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
            return this.Equals(input as DocumentGetStatusResponse);
        }

        /// <summary>
        /// Returns true if DocumentGetStatusResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentGetStatusResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentGetStatusResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Exists == input.Exists ||
                    (this.Exists != null &&
                    this.Exists.Equals(input.Exists))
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
                if (this.Exists != null)
                    hashCode = hashCode * 59 + this.Exists.GetHashCode();
                return hashCode;
            }
        }
    }
}
