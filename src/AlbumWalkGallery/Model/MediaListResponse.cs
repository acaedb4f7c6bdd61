using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Sync.JALTALOR.AlbumWalkGallery.Model
{ 
    /// <summary>
    /// Equality compares the Medias lists element by element, but the hash code uses the list
    /// reference, so two equal instances holding different list objects can hash differently.
    /// </summary>
    [DataContract]
    public class MediaListResponse :  IEquatable<MediaListResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaListResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MediaListResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaListResponse" /> class.
        /// </summary>
        /// <param name="medias">medias (required).</param>
        public MediaListResponse(List<MediaObject> medias = null)
        {
            // to ensure "medias" is required (not null)
            if (medias == null)
            {
                // A null list is rejected here, yet the parameterless constructor used by JSON
                // deserialization and the public setter can still leave Medias null.
                throw new InvalidDataException("medias is a required property for MediaListResponse and cannot be null");
            }
            else
            {
                this.Medias = medias;
            }
        }
        
        /// <summary>
        /// Gets or Sets Medias
        /// </summary>
        [DataMember(Name="medias", EmitDefaultValue=true)]
        public List<MediaObject> Medias { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MediaListResponse {\n");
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
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as MediaListResponse);
        }

        /// <summary>
        /// Returns true if MediaListResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of MediaListResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MediaListResponse input)
        {
            if (input == null)
                return false;

            // True when both lists are the same reference (including both null); otherwise
            // requires a non-null list with equal elements in the same order.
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
            // Overflow from the multiply-add wraps instead of throwing. With a null list the hash
            // is always 41.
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
