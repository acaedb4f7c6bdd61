using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET documents/sharing/{syncId}: the viewers a document is shared with.
    /// </summary>
    [DataContract]
    public class SharedDocumentInfoResponse : IEquatable<SharedDocumentInfoResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharedDocumentInfoResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected SharedDocumentInfoResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="SharedDocumentInfoResponse" /> class.
        /// </summary>
        /// <param name="viewers">viewers.</param>
        public SharedDocumentInfoResponse(List<ViewerDocumentSharing> viewers = default(List<ViewerDocumentSharing>))
        {
            this.Viewers = viewers;
        }
        
        /// <summary>
        /// Gets or Sets Viewers
        /// </summary>
        [DataMember(Name="viewers", EmitDefaultValue=false)]
        public List<ViewerDocumentSharing> Viewers { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class SharedDocumentInfoResponse {\n");
            sb.Append("  Viewers: ").Append(Viewers).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as SharedDocumentInfoResponse);
        }

        /// <summary>
        /// Returns true if SharedDocumentInfoResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of SharedDocumentInfoResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(SharedDocumentInfoResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Viewers == input.Viewers ||
                    this.Viewers != null &&
                    input.Viewers != null &&
                    this.Viewers.SequenceEqual(input.Viewers)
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
                if (this.Viewers != null)
                    hashCode = hashCode * 59 + this.Viewers.GetHashCode();
                return hashCode;
            }
        }
    }
}
