using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CreateAlbumResponse
    /// </summary>
    [DataContract]
        public class CreateAlbumResponse : System.IEquatable<CreateAlbumResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateAlbumResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateAlbumResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateAlbumResponse" /> class.
        /// </summary>
        /// <param name="id">the album id.</param>
        public CreateAlbumResponse(string id = default(string))
        {
            this.Id = id;
        }
        
        /// <summary>
        /// the album id
        /// </summary>
        /// <value>the album id</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateAlbumResponse {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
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
            return this.Equals(input as CreateAlbumResponse);
        }

        /// <summary>
        /// Returns true if CreateAlbumResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateAlbumResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateAlbumResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Id == input.Id ||
                    (this.Id != null && this.Id.Equals(input.Id))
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
                return hashCode;
            }
        }

    }

}
