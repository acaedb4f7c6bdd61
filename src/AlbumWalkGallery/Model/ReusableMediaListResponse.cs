using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// ReusableMediaListResponse
    /// </summary>
    [DataContract]
        public class ReusableMediaListResponse : System.IEquatable<ReusableMediaListResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="ReusableMediaListResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ReusableMediaListResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReusableMediaListResponse" /> class.
        /// </summary>
        /// <param name="medias">reusable medias.</param>
        public ReusableMediaListResponse(List<MediaObject> medias = default(List<MediaObject>))
        {
            this.Medias = medias;
        }
        
        /// <summary>
        /// reusable medias
        /// </summary>
        /// <value>reusable medias</value>
        [DataMember(Name="medias", EmitDefaultValue=true)]
        public List<MediaObject> Medias { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ReusableMediaListResponse {\n");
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
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as ReusableMediaListResponse);
        }

        /// <summary>
        /// Returns true if ReusableMediaListResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of ReusableMediaListResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ReusableMediaListResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Medias == input.Medias ||
                    this.Medias != null &&
                    input.Medias != null &&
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
                if (this.Medias != null)
                    hashCode = hashCode * 59 + this.Medias.GetHashCode();
                return hashCode;
            }
        }

    }

}
