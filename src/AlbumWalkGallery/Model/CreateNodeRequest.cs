using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Sync.JALTALOR.AlbumWalkGallery.Model {
    /// <summary>
    /// CreateNodeRequest
    /// </summary>
    [DataContract]
        public class CreateNodeRequest : System.IEquatable<CreateNodeRequest>
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateNodeRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateNodeRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateNodeRequest" /> class.
        /// </summary>
        /// <param name="nodes">nodes to create or update.</param>
        public CreateNodeRequest(List<NodeObject> nodes = default(List<NodeObject>))
        {
            this.Nodes = nodes;
        }
        
        /// <summary>
        /// nodes to create or update
        /// </summary>
        /// <value>nodes to create or update</value>
        [DataMember(Name="nodes", EmitDefaultValue=true)]
        public List<NodeObject> Nodes { get; set; }
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>string presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CreateNodeRequest {\n");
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
            return this.Equals(input as CreateNodeRequest);
        }

        /// <summary>
        /// Returns true if CreateNodeRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateNodeRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateNodeRequest input)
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
