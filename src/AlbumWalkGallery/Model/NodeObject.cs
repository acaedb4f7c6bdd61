using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// NodeObject
    /// </summary>
    [DataContract]
        public class NodeObject : BaseNodeProperties, System.IEquatable<NodeObject>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeObject" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected NodeObject() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeObject" /> class.
        /// </summary>
        /// <param name="serverId">идентификатор ноды на сервере.</param>
        /// <param name="clientId">идентификатор ноды на устройстве.</param>
        /// <param name="objectType">ObjectType.</param>
        /// <param name="version">версия ноды на сервере.</param>
        /// <param name="noChanges">указывает, что внутри ноды нет изменений, опционально.</param>
        /// <param name="children">child nodes.</param>
        /// <param name="customProperties">node properties by name.</param>
        /// <param name="mediaIds">ids of the node's media.</param>
        public NodeObject(string serverId = default(string), string clientId = default(string), ObjectTypeEnum objectType = default(ObjectTypeEnum), long? version = default(long?), bool? noChanges = default(bool?), List<NodeObject> children = default(List<NodeObject>), Dictionary<string, string> customProperties = default(Dictionary<string, string>), List<string> mediaIds = default(List<string>))
        {
            this.ServerId = serverId;
            this.ClientId = clientId;
            this.ObjectType = objectType;
            this.Version = version;
            this.NoChanges = noChanges;
            this.Children = children;
            this.CustomProperties = customProperties;
            this.MediaIds = mediaIds;
        }
        
        /// <summary>
        /// child nodes
        /// </summary>
        /// <value>child nodes</value>
        [DataMember(Name="children", EmitDefaultValue=true)]
        public List<NodeObject> Children { get; set; }
        
        /// <summary>
        /// node properties by name
        /// </summary>
        /// <value>node properties by name</value>
        [DataMember(Name="customProperties", EmitDefaultValue=true)]
        public Dictionary<string, string> CustomProperties { get; set; }
        
        /// <summary>
        /// ids of the node's media
        /// </summary>
        /// <value>ids of the node's media</value>
        [DataMember(Name="mediaIds", EmitDefaultValue=true)]
        public List<string> MediaIds { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class NodeObject {\n");
            sb.Append("  ServerId: ").Append(ServerId).Append("\n");
            sb.Append("  ClientId: ").Append(ClientId).Append("\n");
            sb.Append("  ObjectType: ").Append(ObjectType).Append("\n");
            sb.Append("  Version: ").Append(Version).Append("\n");
            sb.Append("  NoChanges: ").Append(NoChanges).Append("\n");
            sb.Append("  Children: ").Append(Children).Append("\n");
            sb.Append("  CustomProperties: ").Append(CustomProperties).Append("\n");
            sb.Append("  MediaIds: ").Append(MediaIds).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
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
            return this.Equals(input as NodeObject);
        }

        /// <summary>
        /// Returns true if NodeObject instances are equal
        /// </summary>
        /// <param name="input">Instance of NodeObject to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(NodeObject input)
        {
            if (input == null)
                return false;

            return base.Equals(input) && 
                (
                    this.Children == input.Children ||
                    this.Children != null &&
                    input.Children != null &&
                    this.Children.SequenceEqual(input.Children)
                ) && 
                (
                    this.CustomProperties == input.CustomProperties ||
                    (this.CustomProperties != null && this.CustomProperties.Equals(input.CustomProperties))
                ) && 
                (
                    this.MediaIds == input.MediaIds ||
                    this.MediaIds != null &&
                    input.MediaIds != null &&
                    this.MediaIds.SequenceEqual(input.MediaIds)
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
                int hashCode = base.GetHashCode();
                if (this.Children != null)
                    hashCode = hashCode * 59 + this.Children.GetHashCode();
                if (this.CustomProperties != null)
                    hashCode = hashCode * 59 + this.CustomProperties.GetHashCode();
                if (this.MediaIds != null)
                    hashCode = hashCode * 59 + this.MediaIds.GetHashCode();
                return hashCode;
            }
        }

    }

}
