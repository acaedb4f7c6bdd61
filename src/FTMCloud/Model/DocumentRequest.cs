using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to create an empty cloud document (POST documents) under the given sync id and name,
    /// with the size figures of the tree about to be uploaded.
    /// </summary>
    [DataContract]
    public class DocumentRequest : IEquatable<DocumentRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected DocumentRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentRequest" /> class.
        /// </summary>
        /// <param name="syncId">syncId.</param>
        /// <param name="docName">docName.</param>
        /// <param name="ancestryTreeId">ancestryTreeId.</param>
        /// <param name="documentSize">documentSize.</param>
        /// <param name="totalRecordCount">totalRecordCount.</param>
        public DocumentRequest(string syncId = default(string), string docName = default(string), long ancestryTreeId = default(long), long? documentSize = default(long?), long? totalRecordCount = default(long?))
        {
            this.SyncId = syncId;
            this.DocName = docName;
            this.AncestryTreeId = ancestryTreeId;
            this.DocumentSize = documentSize;
            this.TotalRecordCount = totalRecordCount;
        }
        
        /// <summary>
        /// Gets or Sets SyncId
        /// </summary>
        [DataMember(Name="syncId", EmitDefaultValue=false)]
        public string SyncId { get; set; }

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
        /// Gets or Sets DocumentSize
        /// </summary>
        [DataMember(Name="documentSize", EmitDefaultValue=false)]
        public long? DocumentSize { get; set; }

        /// <summary>
        /// Gets or Sets TotalRecordCount
        /// </summary>
        [DataMember(Name="totalRecordCount", EmitDefaultValue=false)]
        public long? TotalRecordCount { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class DocumentRequest {\n");
            sb.Append("  SyncId: ").Append(SyncId).Append("\n");
            sb.Append("  DocName: ").Append(DocName).Append("\n");
            sb.Append("  AncestryTreeId: ").Append(AncestryTreeId).Append("\n");
            sb.Append("  DocumentSize: ").Append(DocumentSize).Append("\n");
            sb.Append("  TotalRecordCount: ").Append(TotalRecordCount).Append("\n");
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
            return this.Equals(input as DocumentRequest);
        }

        /// <summary>
        /// Returns true if DocumentRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of DocumentRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(DocumentRequest input)
        {
            if (input == null)
                return false;

            return 
                (
                    this.SyncId == input.SyncId ||
                    (this.SyncId != null &&
                    this.SyncId.Equals(input.SyncId))
                ) && 
                (
                    this.DocName == input.DocName ||
                    (this.DocName != null &&
                    this.DocName.Equals(input.DocName))
                ) && 
                (
                    this.AncestryTreeId == input.AncestryTreeId ||
                    this.AncestryTreeId.Equals(input.AncestryTreeId)
                ) && 
                (
                    this.DocumentSize == input.DocumentSize ||
                    (this.DocumentSize != null &&
                    this.DocumentSize.Equals(input.DocumentSize))
                ) && 
                (
                    this.TotalRecordCount == input.TotalRecordCount ||
                    (this.TotalRecordCount != null &&
                    this.TotalRecordCount.Equals(input.TotalRecordCount))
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
                if (this.SyncId != null)
                    hashCode = hashCode * 59 + this.SyncId.GetHashCode();
                if (this.DocName != null)
                    hashCode = hashCode * 59 + this.DocName.GetHashCode();
                hashCode = hashCode * 59 + this.AncestryTreeId.GetHashCode();
                if (this.DocumentSize != null)
                    hashCode = hashCode * 59 + this.DocumentSize.GetHashCode();
                if (this.TotalRecordCount != null)
                    hashCode = hashCode * 59 + this.TotalRecordCount.GetHashCode();
                return hashCode;
            }
        }
    }
}
