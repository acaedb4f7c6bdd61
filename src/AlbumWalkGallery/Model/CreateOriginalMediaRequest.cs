using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CreateOriginalMediaRequest
    /// </summary>
    [DataContract]
        public class CreateOriginalMediaRequest : System.IEquatable<CreateOriginalMediaRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateOriginalMediaRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateOriginalMediaRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateOriginalMediaRequest" /> class.
        /// </summary>
        /// <param name="mediaId">the media id.</param>
        /// <param name="filename">the media file name.</param>
        /// <param name="mediaType">the media type.</param>
        /// <param name="ownerServerId">server id of the node owning the media.</param>
        public CreateOriginalMediaRequest(string mediaId = default(string), string filename = default(string), string mediaType = default(string), string ownerServerId = default(string))
        {
            this.MediaId = mediaId;
            this.Filename = filename;
            this.MediaType = mediaType;
            this.OwnerServerId = ownerServerId;
        }
        
        /// <summary>
        /// the media id
        /// </summary>
        /// <value>the media id</value>
        [DataMember(Name="mediaId", EmitDefaultValue=false)]
        public string MediaId { get; set; }
        
        /// <summary>
        /// the media file name
        /// </summary>
        /// <value>the media file name</value>
        [DataMember(Name="filename", EmitDefaultValue=false)]
        public string Filename { get; set; }
        
        /// <summary>
        /// the media type
        /// </summary>
        /// <value>the media type</value>
        [DataMember(Name="mediaType", EmitDefaultValue=false)]
        public string MediaType { get; set; }
        
        /// <summary>
        /// server id of the node owning the media
        /// </summary>
        /// <value>server id of the node owning the media</value>
        [DataMember(Name="ownerServerId", EmitDefaultValue=false)]
        public string OwnerServerId { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateOriginalMediaRequest {\n");
            sb.Append("  MediaId: ").Append(MediaId).Append("\n");
            sb.Append("  Filename: ").Append(Filename).Append("\n");
            sb.Append("  MediaType: ").Append(MediaType).Append("\n");
            sb.Append("  OwnerServerId: ").Append(OwnerServerId).Append("\n");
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
            return this.Equals(input as CreateOriginalMediaRequest);
        }

        /// <summary>
        /// Returns true if CreateOriginalMediaRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateOriginalMediaRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateOriginalMediaRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.MediaId == input.MediaId ||
                    (this.MediaId != null && this.MediaId.Equals(input.MediaId))
                ) && 
                (
                    this.Filename == input.Filename ||
                    (this.Filename != null && this.Filename.Equals(input.Filename))
                ) && 
                (
                    this.MediaType == input.MediaType ||
                    (this.MediaType != null && this.MediaType.Equals(input.MediaType))
                ) && 
                (
                    this.OwnerServerId == input.OwnerServerId ||
                    (this.OwnerServerId != null && this.OwnerServerId.Equals(input.OwnerServerId))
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
                if (this.Filename != null)
                    hashCode = hashCode * 59 + this.Filename.GetHashCode();
                if (this.MediaType != null)
                    hashCode = hashCode * 59 + this.MediaType.GetHashCode();
                if (this.OwnerServerId != null)
                    hashCode = hashCode * 59 + this.OwnerServerId.GetHashCode();
                return hashCode;
            }
        }

    }

}
