using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// BulkCreateOriginalMediasRequest
    /// </summary>
    [DataContract]
        public class BulkCreateOriginalMediasRequest :  System.IEquatable<BulkCreateOriginalMediasRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateOriginalMediasRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected BulkCreateOriginalMediasRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateOriginalMediasRequest" /> class.
        /// </summary>
        /// <param name="originalMedias">contains information about the original medias to be created (required).</param>
        public BulkCreateOriginalMediasRequest(List<CreateOriginalMediaRequest> originalMedias = default(List<CreateOriginalMediaRequest>))
        {

            // to ensure "originalMedias" is required (not null)
            if (originalMedias == null) {
                // Only null is rejected, so an empty list is accepted. The list is stored by
                // reference, so edits the caller makes afterwards are seen here.
                throw new System.IO.InvalidDataException("originalMedias is a required property for BulkCreateOriginalMediasRequest and cannot be null");
            }
            else
            {
                this.OriginalMedias = originalMedias;
            }
        }
        
        /// <summary>
        /// contains information about the original medias to be created
        /// </summary>
        /// <value>contains information about the original medias to be created</value>
        [DataMember(Name="originalMedias", EmitDefaultValue=true)]
        public List<CreateOriginalMediaRequest> OriginalMedias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BulkCreateOriginalMediasRequest {\n");
            sb.Append("  OriginalMedias: ").Append(OriginalMedias).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Written under the key "originalMedias". With EmitDefaultValue true the key appears
            // even when the list is null.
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
            return this.Equals(input as BulkCreateOriginalMediasRequest);
        }

        /// <summary>
        /// Returns true if BulkCreateOriginalMediasRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of BulkCreateOriginalMediasRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BulkCreateOriginalMediasRequest input)
        {
            if (input == null)
                return false;

            // Equal for the same list reference, or for lists with equal items in the same order,
            // each judged by its own Equals.
            return 
                (
                    this.OriginalMedias == input.OriginalMedias ||
                    this.OriginalMedias != null &&
                    this.OriginalMedias.SequenceEqual(input.OriginalMedias)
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
                // A null list leaves the hash at the seed, 41.
                if (this.OriginalMedias != null)
                    hashCode = hashCode * 59 + this.OriginalMedias.GetHashCode();
                return hashCode;
            }
        }

    }

}
