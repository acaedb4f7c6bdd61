using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// UpdateMediaRequest
    /// </summary>
    [DataContract]
        public class UpdateMediaRequest : System.IEquatable<UpdateMediaRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateMediaRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected UpdateMediaRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateMediaRequest" /> class.
        /// </summary>
        /// <param name="filename">the media file name.</param>
        /// <param name="caption">caption.</param>
        /// <param name="description">description.</param>
        public UpdateMediaRequest(string filename = default(string), string caption = default(string), string description = default(string))
        {
            this.Filename = filename;
            this.Caption = caption;
            this.Description = description;
        }
        
        /// <summary>
        /// the media file name
        /// </summary>
        /// <value>the media file name</value>
        [DataMember(Name="filename", EmitDefaultValue=false)]
        public string Filename { get; set; }
        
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UpdateMediaRequest {\n");
            sb.Append("  Filename: ").Append(Filename).Append("\n");
            sb.Append("  Caption: ").Append(Caption).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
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
            return this.Equals(input as UpdateMediaRequest);
        }

        /// <summary>
        /// Returns true if UpdateMediaRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateMediaRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateMediaRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Filename == input.Filename ||
                    (this.Filename != null && this.Filename.Equals(input.Filename))
                ) && 
                (
                    this.Caption == input.Caption ||
                    (this.Caption != null && this.Caption.Equals(input.Caption))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null && this.Description.Equals(input.Description))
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
                if (this.Filename != null)
                    hashCode = hashCode * 59 + this.Filename.GetHashCode();
                if (this.Caption != null)
                    hashCode = hashCode * 59 + this.Caption.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                return hashCode;
            }
        }

    }

}
