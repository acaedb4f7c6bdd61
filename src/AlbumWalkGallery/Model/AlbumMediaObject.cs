using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// AlbumMediaObject
    /// </summary>
    [DataContract]
        public class AlbumMediaObject : System.IEquatable<AlbumMediaObject>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumMediaObject" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected AlbumMediaObject() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumMediaObject" /> class.
        /// </summary>
        /// <param name="mediaId">the media id.</param>
        public AlbumMediaObject(string mediaId = default(string))
        {
            this.MediaId = mediaId;
        }
        
        /// <summary>
        /// the media id
        /// </summary>
        /// <value>the media id</value>
        [DataMember(Name="mediaId", EmitDefaultValue=false)]
        public string MediaId { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AlbumMediaObject {\n");
            sb.Append("  MediaId: ").Append(MediaId).Append("\n");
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
            return this.Equals(input as AlbumMediaObject);
        }

        /// <summary>
        /// Returns true if AlbumMediaObject instances are equal
        /// </summary>
        /// <param name="input">Instance of AlbumMediaObject to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AlbumMediaObject input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.MediaId == input.MediaId ||
                    (this.MediaId != null && this.MediaId.Equals(input.MediaId))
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
                if (this.MediaId != null)
                    hashCode = hashCode * 59 + this.MediaId.GetHashCode();
                return hashCode;
            }
        }

    }

}
