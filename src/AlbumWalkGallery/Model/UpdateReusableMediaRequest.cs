using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// UpdateReusableMediaRequest
    /// </summary>
    [DataContract]
        public class UpdateReusableMediaRequest : System.IEquatable<UpdateReusableMediaRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReusableMediaRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected UpdateReusableMediaRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateReusableMediaRequest" /> class.
        /// </summary>
        /// <param name="filename">the media file name.</param>
        public UpdateReusableMediaRequest(string filename = default(string))
        {
            this.Filename = filename;
        }
        
        /// <summary>
        /// the media file name
        /// </summary>
        /// <value>the media file name</value>
        [DataMember(Name="filename", EmitDefaultValue=false)]
        public string Filename { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UpdateReusableMediaRequest {\n");
            sb.Append("  Filename: ").Append(Filename).Append("\n");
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
            return this.Equals(input as UpdateReusableMediaRequest);
        }

        /// <summary>
        /// Returns true if UpdateReusableMediaRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateReusableMediaRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateReusableMediaRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Filename == input.Filename ||
                    (this.Filename != null && this.Filename.Equals(input.Filename))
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
                return hashCode;
            }
        }

    }

}
