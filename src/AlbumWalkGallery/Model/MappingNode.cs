using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// Server ids given to the nodes sent
    /// </summary>
    [DataContract]
        public class MappingNode : System.IEquatable<MappingNode>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingNode" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected MappingNode() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingNode" /> class.
        /// </summary>
        /// <param name="nodes">client id, server id and version of each node.</param>
        public MappingNode(List<BaseNodeProperties> nodes = default(List<BaseNodeProperties>))
        {
            this.Nodes = nodes;
        }
        
        /// <summary>
        /// client id, server id and version of each node
        /// </summary>
        /// <value>client id, server id and version of each node</value>
        [DataMember(Name="nodes", EmitDefaultValue=true)]
        public List<BaseNodeProperties> Nodes { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MappingNode {\n");
            sb.Append("  Nodes: ").Append(Nodes).Append("\n");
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
            return this.Equals(input as MappingNode);
        }

        /// <summary>
        /// Returns true if MappingNode instances are equal
        /// </summary>
        /// <param name="input">Instance of MappingNode to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MappingNode input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Nodes == input.Nodes ||
                    this.Nodes != null &&
                    input.Nodes != null &&
                    this.Nodes.SequenceEqual(input.Nodes)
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
                if (this.Nodes != null)
                    hashCode = hashCode * 59 + this.Nodes.GetHashCode();
                return hashCode;
            }
        }

    }

}
