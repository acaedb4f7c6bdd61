using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Answer of GET documents: the documents of the signed-in user.
    /// </summary>
    [DataContract]
    public class DocumentsListResponse : IEquatable<DocumentsListResponse>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentsListResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentsListResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentsListResponse" /> class.
        /// </summary>
        /// <param name="documents">documents.</param>
        public DocumentsListResponse(List<DocumentGetResponse> documents = default(List<DocumentGetResponse>))
        {
            this.Documents = documents;
        }
        
        /// <summary>
        /// Gets or Sets Documents
        /// </summary>
        [DataMember(Name="documents", EmitDefaultValue=false)]
        public List<DocumentGetResponse> Documents { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentsListResponse {\n");
            sb.Append("  Documents: ").Append(Documents).Append("\n");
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
            return this.Equals(input as DocumentsListResponse);
        }

        /// <summary>
        /// Returns true if DocumentsListResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentsListResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentsListResponse input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.Documents == input.Documents ||
                    this.Documents != null &&
                    input.Documents != null &&
                    this.Documents.SequenceEqual(input.Documents)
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
                if (this.Documents != null)
                    hashCode = hashCode * 59 + this.Documents.GetHashCode();
                return hashCode;
            }
        }
    }
}
