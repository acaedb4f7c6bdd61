using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// BulkCreateMediasResponse
    /// </summary>
    [DataContract]
        public class BulkCreateMediasResponse :  System.IEquatable<BulkCreateMediasResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateMediasResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected BulkCreateMediasResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateMediasResponse" /> class.
        /// </summary>
        /// <param name="medias">contains the ids of the medias created in bulk (required).</param>
        public BulkCreateMediasResponse(List<string> medias = default(List<string>))
        {

            // to ensure "medias" is required (not null)
            if (medias == null) {
                // Only null is rejected, so an empty list of ids is accepted. The list is stored
                // by reference, so the caller's later edits show through.
                throw new System.IO.InvalidDataException("medias is a required property for BulkCreateMediasResponse and cannot be null");
            }
            else
            {
                this.Medias = medias;
            }
        }
        
        /// <summary>
        /// contains the ids of the medias created in bulk
        /// </summary>
        /// <value>contains the ids of the medias created in bulk</value>
        [DataMember(Name="medias", EmitDefaultValue=true)]
        public List<string> Medias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BulkCreateMediasResponse {\n");
            sb.Append("  Medias: ").Append(Medias).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Written under the key "medias" as a JSON array of id strings. The key is written
            // even if the list is null.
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
            return this.Equals(input as BulkCreateMediasResponse);
        }

        /// <summary>
        /// Returns true if BulkCreateMediasResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of BulkCreateMediasResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BulkCreateMediasResponse input)
        {
            if (input == null)
                return false;

            // Same list reference, or the same ids in the same order under ordinal string
            // comparison. ["a","b"] and ["b","a"] are not equal.
            return 
                (
                    this.Medias == input.Medias ||
                    this.Medias != null &&
                    this.Medias.SequenceEqual(input.Medias)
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
                // With no list the hash stays 41.
                if (this.Medias != null)
                    hashCode = hashCode * 59 + this.Medias.GetHashCode();
                return hashCode;
            }
        }

    }

}
