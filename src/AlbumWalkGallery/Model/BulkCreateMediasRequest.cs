using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// BulkCreateMediasRequest
    /// </summary>
    [DataContract]
        public class BulkCreateMediasRequest : System.IEquatable<BulkCreateMediasRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateMediasRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected BulkCreateMediasRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkCreateMediasRequest" /> class.
        /// </summary>
        /// <param name="medias">contains information about the medias to be created (required).</param>
        public BulkCreateMediasRequest(List<CreateMediaRequest> medias = default(List<CreateMediaRequest>))
        {
            // to ensure "medias" is required (not null)
            if (medias == null) {
                // Only null is rejected, so an empty list is accepted. The list is kept by
                // reference, not copied, so later changes by the caller show through.
                throw new System.IO.InvalidDataException("medias is a required property for BulkCreateMediasRequest and cannot be null");
            }
            else
            {
                this.Medias = medias;
            }
        }
        
        /// <summary>
        /// contains information about the medias to be created
        /// </summary>
        /// <value>contains information about the medias to be created</value>
        [DataMember(Name="medias", EmitDefaultValue=true)]
        public List<CreateMediaRequest> Medias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BulkCreateMediasRequest {\n");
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
            // The key is "medias". With EmitDefaultValue true it is written even when the list is
            // null.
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
            return this.Equals(input as BulkCreateMediasRequest);
        }

        /// <summary>
        /// Returns true if BulkCreateMediasRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of BulkCreateMediasRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BulkCreateMediasRequest input)
        {
            if (input == null)
                return false;

            // Equal when both refer to the same list, or when both lists hold equal items in the
            // same order, judged by each item's Equals.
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
                // A null list leaves the hash at its seed, 41.
                if (this.Medias != null)
                    hashCode = hashCode * 59 + this.Medias.GetHashCode();
                return hashCode;
            }
        }

    }

}
