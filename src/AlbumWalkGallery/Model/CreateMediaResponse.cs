using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CreateMediaResponse
    /// </summary>
    [DataContract]
        public class CreateMediaResponse : System.IEquatable<CreateMediaResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMediaResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateMediaResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMediaResponse" /> class.
        /// </summary>
        /// <param name="id">the media id.</param>
        public CreateMediaResponse(string id = default(string))
        {
            this.Id = id;
        }
        
        /// <summary>
        /// the media id
        /// </summary>
        /// <value>the media id</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateMediaResponse {\n");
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
            return this.Equals(input as CreateMediaResponse);
        }

        /// <summary>
        /// Returns true if CreateMediaResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateMediaResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateMediaResponse input)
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
