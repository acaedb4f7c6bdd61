using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// OriginalMediaListResponse
    /// </summary>
    [DataContract]
        public class OriginalMediaListResponse : System.IEquatable<OriginalMediaListResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="OriginalMediaListResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected OriginalMediaListResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="OriginalMediaListResponse" /> class.
        /// </summary>
        /// <param name="originalMedias">original medias.</param>
        public OriginalMediaListResponse(List<MediaObject> originalMedias = default(List<MediaObject>))
        {
            this.OriginalMedias = originalMedias;
        }
        
        /// <summary>
        /// original medias
        /// </summary>
        /// <value>original medias</value>
        [DataMember(Name="originalMedias", EmitDefaultValue=true)]
        public List<MediaObject> OriginalMedias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OriginalMediaListResponse {\n");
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
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as OriginalMediaListResponse);
        }

        /// <summary>
        /// Returns true if OriginalMediaListResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of OriginalMediaListResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(OriginalMediaListResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.OriginalMedias == input.OriginalMedias ||
                    this.OriginalMedias != null &&
                    input.OriginalMedias != null &&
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
                if (this.OriginalMedias != null)
                    hashCode = hashCode * 59 + this.OriginalMedias.GetHashCode();
                return hashCode;
            }
        }

    }

}
