using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CompleteMediaResponse
    /// </summary>
    [DataContract]
        public class CompleteMediaResponse :  System.IEquatable<CompleteMediaResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CompleteMediaResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CompleteMediaResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CompleteMediaResponse" /> class.
        /// </summary>
        /// <param name="id">the media id (required).</param>
        /// <param name="modified">timestamp of the media modification on server (required).</param>
        public CompleteMediaResponse(string id = default(string), string modified = default(string))
        {
            // to ensure "id" is required (not null)
            if (id == null) {
                // id is checked before modified, so when both are null the error names id.
                throw new System.IO.InvalidDataException("id is a required property for CompleteMediaResponse and cannot be null");
            }
            else
            {
                this.Id = id;
            }
            // to ensure "modified" is required (not null)
            if (modified == null) {
                throw new System.IO.InvalidDataException("modified is a required property for CompleteMediaResponse and cannot be null");
            }
            else
            {
                // modified is kept as the string the server sent and is not parsed as a date here.
                this.Modified = modified;
            }
        }
        
        /// <summary>
        /// the media id
        /// </summary>
        /// <value>the media id</value>
        [DataMember(Name="id", EmitDefaultValue=true)]
        public string Id { get; set; }

        /// <summary>
        /// timestamp of the media modification on server
        /// </summary>
        /// <value>timestamp of the media modification on server</value>
        [DataMember(Name="modified", EmitDefaultValue=true)]
        public string Modified { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            // A null field prints nothing after its colon.
            var sb = new StringBuilder();
            sb.Append("class CompleteMediaResponse {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Modified: ").Append(Modified).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Both keys, "id" and "modified", are always written, even when null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Null or any other type compares unequal.
            return this.Equals(input as CompleteMediaResponse);
        }

        /// <summary>
        /// Returns true if CompleteMediaResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of CompleteMediaResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CompleteMediaResponse input)
        {
            if (input == null)
                return false;

            // Both strings must match ordinally and case-sensitively. Two nulls count as equal.
            return 
                (
                    this.Id == input.Id ||
                    (this.Id != null && this.Id.Equals(input.Id))
                ) && 
                (
                    this.Modified == input.Modified ||
                    (this.Modified != null && this.Modified.Equals(input.Modified))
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
                // Seed 41, then times 59 plus each non-null field's hash, id first. With both
                // fields null the hash is 41.
                int hashCode = 41;
                if (this.Id != null)
                    hashCode = hashCode * 59 + this.Id.GetHashCode();
                if (this.Modified != null)
                    hashCode = hashCode * 59 + this.Modified.GetHashCode();
                return hashCode;
            }
        }

    }

}
