using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to rename a document or change its linked tree id (PUT documents/{syncId}).
    /// </summary>
    [DataContract]
    public class DocumentUpdateRequest : IEquatable<DocumentUpdateRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentUpdateRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentUpdateRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentUpdateRequest" /> class.
        /// </summary>
        /// <param name="docName">docName.</param>
        /// <param name="ancestryTreeId">ancestryTreeId.</param>
        public DocumentUpdateRequest(string docName = default(string), long ancestryTreeId = default(long))
        {
            this.DocName = docName;
            this.AncestryTreeId = ancestryTreeId;
        }
        
        /// <summary>
        /// Gets or Sets DocName
        /// </summary>
        [DataMember(Name="docName", EmitDefaultValue=false)]
        public string DocName { get; set; }

        /// <summary>
        /// Gets or Sets AncestryTreeId
        /// </summary>
        [DataMember(Name="ancestryTreeId", EmitDefaultValue=true)]
        public long AncestryTreeId { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentUpdateRequest {\n");
            sb.Append("  DocName: ").Append(DocName).Append("\n");
            sb.Append("  AncestryTreeId: ").Append(AncestryTreeId).Append("\n");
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
            return this.Equals(input as DocumentUpdateRequest);
        }

        /// <summary>
        /// Returns true if DocumentUpdateRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentUpdateRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentUpdateRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.DocName == input.DocName ||
                    (this.DocName != null &&
                    this.DocName.Equals(input.DocName))
                ) && 
                (
                    this.AncestryTreeId == input.AncestryTreeId ||
                    this.AncestryTreeId.Equals(input.AncestryTreeId)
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
                if (this.DocName != null)
                    hashCode = hashCode * 59 + this.DocName.GetHashCode();
                hashCode = hashCode * 59 + this.AncestryTreeId.GetHashCode();
                return hashCode;
            }
        }
    }
}
