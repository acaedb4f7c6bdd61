using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CreateMediaRequest
    /// </summary>
    [DataContract]
        public class CreateMediaRequest : System.IEquatable<CreateMediaRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMediaRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateMediaRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMediaRequest" /> class.
        /// </summary>
        /// <param name="mediaId">the media id.</param>
        /// <param name="filename">the media file name.</param>
        /// <param name="thumbnail">the thumbnail file name.</param>
        /// <param name="caption">caption.</param>
        /// <param name="description">description.</param>
        /// <param name="album">the album id.</param>
        /// <param name="spotsNumber">number of spots.</param>
        /// <param name="size">the media size in bytes.</param>
        public CreateMediaRequest(string mediaId = default(string), string filename = default(string), string thumbnail = default(string), string caption = default(string), string description = default(string), string album = default(string), decimal? spotsNumber = default(decimal?), long? size = default(long?))
        {
            this.MediaId = mediaId;
            this.Filename = filename;
            this.Thumbnail = thumbnail;
            this.Caption = caption;
            this.Description = description;
            this.Album = album;
            this.SpotsNumber = spotsNumber;
            this.Size = size;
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
        /// the thumbnail file name
        /// </summary>
        /// <value>the thumbnail file name</value>
        [DataMember(Name="thumbnail", EmitDefaultValue=false)]
        public string Thumbnail { get; set; }
        
        /// <summary>
        /// caption
        /// </summary>
        /// <value>caption</value>
        [DataMember(Name="caption", EmitDefaultValue=false)]
        public string Caption { get; set; }
        
        /// <summary>
        /// description
        /// </summary>
        /// <value>description</value>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }
        
        /// <summary>
        /// the album id
        /// </summary>
        /// <value>the album id</value>
        [DataMember(Name="album", EmitDefaultValue=false)]
        public string Album { get; set; }
        
        /// <summary>
        /// number of spots
        /// </summary>
        /// <value>number of spots</value>
        [DataMember(Name="spotsNumber", EmitDefaultValue=false)]
        public decimal? SpotsNumber { get; set; }
        
        /// <summary>
        /// the media size in bytes
        /// </summary>
        /// <value>the media size in bytes</value>
        [DataMember(Name="size", EmitDefaultValue=false)]
        public long? Size { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateMediaRequest {\n");
            sb.Append("  MediaId: ").Append(MediaId).Append("\n");
            sb.Append("  Filename: ").Append(Filename).Append("\n");
            sb.Append("  Thumbnail: ").Append(Thumbnail).Append("\n");
            sb.Append("  Caption: ").Append(Caption).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Album: ").Append(Album).Append("\n");
            sb.Append("  SpotsNumber: ").Append(SpotsNumber).Append("\n");
            sb.Append("  Size: ").Append(Size).Append("\n");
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
            return this.Equals(input as CreateMediaRequest);
        }

        /// <summary>
        /// Returns true if CreateMediaRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateMediaRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateMediaRequest input)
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
                    this.Thumbnail == input.Thumbnail ||
                    (this.Thumbnail != null && this.Thumbnail.Equals(input.Thumbnail))
                ) && 
                (
                    this.Caption == input.Caption ||
                    (this.Caption != null && this.Caption.Equals(input.Caption))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null && this.Description.Equals(input.Description))
                ) && 
                (
                    this.Album == input.Album ||
                    (this.Album != null && this.Album.Equals(input.Album))
                ) && 
                (
                    this.SpotsNumber == input.SpotsNumber ||
                    (this.SpotsNumber != null && this.SpotsNumber.Equals(input.SpotsNumber))
                ) && 
                (
                    this.Size == input.Size ||
                    (this.Size != null && this.Size.Equals(input.Size))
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
                if (this.Thumbnail != null)
                    hashCode = hashCode * 59 + this.Thumbnail.GetHashCode();
                if (this.Caption != null)
                    hashCode = hashCode * 59 + this.Caption.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                if (this.Album != null)
                    hashCode = hashCode * 59 + this.Album.GetHashCode();
                if (this.SpotsNumber != null)
                    hashCode = hashCode * 59 + this.SpotsNumber.GetHashCode();
                if (this.Size != null)
                    hashCode = hashCode * 59 + this.Size.GetHashCode();
                return hashCode;
            }
        }

    }

}
