using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// AlbumResponse
    /// </summary>
    [DataContract]
        public class AlbumResponse : System.IEquatable<AlbumResponse>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected AlbumResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="AlbumResponse" /> class.
        /// </summary>
        /// <param name="id">the album id.</param>
        /// <param name="name">name.</param>
        /// <param name="title">title.</param>
        /// <param name="description">description.</param>
        /// <param name="mediaObjects">the album's media.</param>
        public AlbumResponse(string id = default(string), string name = default(string), string title = default(string), string description = default(string), List<AlbumMediaObject> mediaObjects = default(List<AlbumMediaObject>))
        {
            this.Id = id;
            this.Name = name;
            this.Title = title;
            this.Description = description;
            this.MediaObjects = mediaObjects;
        }
        
        /// <summary>
        /// the album id
        /// </summary>
        /// <value>the album id</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }
        
        /// <summary>
        /// name
        /// </summary>
        /// <value>name</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }
        
        /// <summary>
        /// title
        /// </summary>
        /// <value>title</value>
        [DataMember(Name="title", EmitDefaultValue=false)]
        public string Title { get; set; }
        
        /// <summary>
        /// description
        /// </summary>
        /// <value>description</value>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }
        
        /// <summary>
        /// the album's media
        /// </summary>
        /// <value>the album's media</value>
        [DataMember(Name="mediaObjects", EmitDefaultValue=true)]
        public List<AlbumMediaObject> MediaObjects { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AlbumResponse {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Title: ").Append(Title).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  MediaObjects: ").Append(MediaObjects).Append("\n");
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
            return this.Equals(input as AlbumResponse);
        }

        /// <summary>
        /// Returns true if AlbumResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of AlbumResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AlbumResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Id == input.Id ||
                    (this.Id != null && this.Id.Equals(input.Id))
                ) && 
                (
                    this.Name == input.Name ||
                    (this.Name != null && this.Name.Equals(input.Name))
                ) && 
                (
                    this.Title == input.Title ||
                    (this.Title != null && this.Title.Equals(input.Title))
                ) && 
                (
                    this.Description == input.Description ||
                    (this.Description != null && this.Description.Equals(input.Description))
                ) && 
                (
                    this.MediaObjects == input.MediaObjects ||
                    this.MediaObjects != null &&
                    input.MediaObjects != null &&
                    this.MediaObjects.SequenceEqual(input.MediaObjects)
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
                if (this.Name != null)
                    hashCode = hashCode * 59 + this.Name.GetHashCode();
                if (this.Title != null)
                    hashCode = hashCode * 59 + this.Title.GetHashCode();
                if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                if (this.MediaObjects != null)
                    hashCode = hashCode * 59 + this.MediaObjects.GetHashCode();
                return hashCode;
            }
        }

    }

}
