using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// Media metadata as the server lists it
    /// </summary>
    [DataContract]
        public class MediaObject : System.IEquatable<MediaObject>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaObject" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MediaObject() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaObject" /> class.
        /// </summary>
        /// <param name="id">the media id.</param>
        /// <param name="fileName">the media file name.</param>
        /// <param name="isUploaded">true once the media upload is completed.</param>
        public MediaObject(string id = default(string), string fileName = default(string), bool? isUploaded = default(bool?))
        {
            this.Id = id;
            this.FileName = fileName;
            this.IsUploaded = isUploaded;
        }
        
        /// <summary>
        /// the media id
        /// </summary>
        /// <value>the media id</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }
        
        /// <summary>
        /// the media file name
        /// </summary>
        /// <value>the media file name</value>
        [DataMember(Name="filename", EmitDefaultValue=false)]
        public string FileName { get; set; }
        
        /// <summary>
        /// true once the media upload is completed
        /// </summary>
        /// <value>true once the media upload is completed</value>
        [DataMember(Name="isUploaded", EmitDefaultValue=false)]
        public bool? IsUploaded { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MediaObject {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  FileName: ").Append(FileName).Append("\n");
            sb.Append("  IsUploaded: ").Append(IsUploaded).Append("\n");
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
            return this.Equals(input as MediaObject);
        }

        /// <summary>
        /// Returns true if MediaObject instances are equal
        /// </summary>
        /// <param name="input">Instance of MediaObject to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MediaObject input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Id == input.Id ||
                    (this.Id != null && this.Id.Equals(input.Id))
                ) && 
                (
                    this.FileName == input.FileName ||
                    (this.FileName != null && this.FileName.Equals(input.FileName))
                ) && 
                (
                    this.IsUploaded == input.IsUploaded ||
                    (this.IsUploaded != null && this.IsUploaded.Equals(input.IsUploaded))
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
                if (this.Id != null)
                    hashCode = hashCode * 59 + this.Id.GetHashCode();
                if (this.FileName != null)
                    hashCode = hashCode * 59 + this.FileName.GetHashCode();
                if (this.IsUploaded != null)
                    hashCode = hashCode * 59 + this.IsUploaded.GetHashCode();
                return hashCode;
            }
        }

    }

}
