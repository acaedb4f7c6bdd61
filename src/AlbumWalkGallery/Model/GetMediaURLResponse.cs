using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// Signed URL to upload the media or thumbnail binary data to
    /// </summary>
    [DataContract]
        public class GetMediaURLResponse : System.IEquatable<GetMediaURLResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="GetMediaURLResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected GetMediaURLResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="GetMediaURLResponse" /> class.
        /// </summary>
        /// <param name="url">the upload URL.</param>
        public GetMediaURLResponse(string url = default(string))
        {
            this.Url = url;
        }
        
        /// <summary>
        /// the upload URL
        /// </summary>
        /// <value>the upload URL</value>
        [DataMember(Name="url", EmitDefaultValue=false)]
        public string Url { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class GetMediaURLResponse {\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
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
            return this.Equals(input as GetMediaURLResponse);
        }

        /// <summary>
        /// Returns true if GetMediaURLResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of GetMediaURLResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(GetMediaURLResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Url == input.Url ||
                    (this.Url != null && this.Url.Equals(input.Url))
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
                if (this.Url != null)
                    hashCode = hashCode * 59 + this.Url.GetHashCode();
                return hashCode;
            }
        }

    }

}
