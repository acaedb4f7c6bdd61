using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// BulkDeleteMediasRequest
    /// </summary>
    [DataContract]
        public class BulkDeleteMediasRequest :  System.IEquatable<BulkDeleteMediasRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkDeleteMediasRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected BulkDeleteMediasRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BulkDeleteMediasRequest" /> class.
        /// </summary>
        /// <param name="medias">массив с идентификаторами удаляемых объектов (required).</param>
        public BulkDeleteMediasRequest(List<string> medias = default(List<string>))
        {

            // to ensure "medias" is required (not null)
            if (medias == null) {
                // Only null is rejected, so an empty list of ids passes. The list is kept by
                // reference, not copied.
                throw new System.IO.InvalidDataException("medias is a required property for BulkDeleteMediasRequest and cannot be null");
            }
            else
            {
                this.Medias = medias;
            }
        }
        
        /// <summary>
        /// массив с идентификаторами удаляемых объектов
        /// </summary>
        /// <value>массив с идентификаторами удаляемых объектов</value>
        [DataMember(Name="medias", EmitDefaultValue=true)]
        public List<string> Medias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BulkDeleteMediasRequest {\n");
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
            // Written under the key "medias" as an array of id strings. The key appears even when
            // the list is null.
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
            return this.Equals(input as BulkDeleteMediasRequest);
        }

        /// <summary>
        /// Returns true if BulkDeleteMediasRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of BulkDeleteMediasRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(BulkDeleteMediasRequest input)
        {
            if (input == null)
                return false;

            // Same list reference, or the same ids in the same order. Order matters, so ["x","y"]
            // and ["y","x"] differ.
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
                // With no list the hash stays at 41.
                if (this.Medias != null)
                    hashCode = hashCode * 59 + this.Medias.GetHashCode();
                return hashCode;
            }
        }

    }

}
