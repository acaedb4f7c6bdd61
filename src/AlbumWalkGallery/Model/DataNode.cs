using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// DataNode
    /// </summary>
    [DataContract]
        public class DataNode : System.IEquatable<DataNode>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="DataNode" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DataNode() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DataNode" /> class.
        /// </summary>
        /// <param name="nodes">nodes.</param>
        public DataNode(List<NodeObject> nodes = default(List<NodeObject>))
        {
            this.Nodes = nodes;
        }
        
        /// <summary>
        /// nodes
        /// </summary>
        /// <value>nodes</value>
        [DataMember(Name="nodes", EmitDefaultValue=true)]
        public List<NodeObject> Nodes { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DataNode {\n");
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
            return this.Equals(input as DataNode);
        }

        /// <summary>
        /// Returns true if DataNode instances are equal
        /// </summary>
        /// <param name="input">Instance of DataNode to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DataNode input)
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
