using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// Signed URLs to download the media and its thumbnail from
    /// </summary>
    [DataContract]
        public class GetS3MediaURLsResponse : System.IEquatable<GetS3MediaURLsResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="GetS3MediaURLsResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetS3MediaURLsResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetS3MediaURLsResponse" /> class.
        /// </summary>
        /// <param name="mediaUrl">the media download URL.</param>
        /// <param name="thumbnailUrl">the thumbnail download URL.</param>
        public GetS3MediaURLsResponse(string mediaUrl = default(string), string thumbnailUrl = default(string))
        {
            this.MediaUrl = mediaUrl;
            this.ThumbnailUrl = thumbnailUrl;
        }
        
        /// <summary>
        /// the media download URL
        /// </summary>
        /// <value>the media download URL</value>
        [DataMember(Name="mediaUrl", EmitDefaultValue=false)]
        public string MediaUrl { get; set; }
        
        /// <summary>
        /// the thumbnail download URL
        /// </summary>
        /// <value>the thumbnail download URL</value>
        [DataMember(Name="thumbnailUrl", EmitDefaultValue=false)]
        public string ThumbnailUrl { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetS3MediaURLsResponse {\n");
            sb.Append("  MediaUrl: ").Append(MediaUrl).Append("\n");
            sb.Append("  ThumbnailUrl: ").Append(ThumbnailUrl).Append("\n");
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
            return this.Equals(input as GetS3MediaURLsResponse);
        }

        /// <summary>
        /// Returns true if GetS3MediaURLsResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of GetS3MediaURLsResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetS3MediaURLsResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.MediaUrl == input.MediaUrl ||
                    (this.MediaUrl != null && this.MediaUrl.Equals(input.MediaUrl))
                ) && 
                (
                    this.ThumbnailUrl == input.ThumbnailUrl ||
                    (this.ThumbnailUrl != null && this.ThumbnailUrl.Equals(input.ThumbnailUrl))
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
                if (this.MediaUrl != null)
                    hashCode = hashCode * 59 + this.MediaUrl.GetHashCode();
                if (this.ThumbnailUrl != null)
                    hashCode = hashCode * 59 + this.ThumbnailUrl.GetHashCode();
                return hashCode;
            }
        }

    }

}
