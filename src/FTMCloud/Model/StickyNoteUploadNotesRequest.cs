using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sync.JALTALOR.FTMCloud.Model
{
    /// <summary>
    /// Request to upload sticky notes of a document (POST documents/{syncId}/sticky-notes/upload).
    /// </summary>
    [DataContract]
    public class StickyNoteUploadNotesRequest : IEquatable<StickyNoteUploadNotesRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUploadNotesRequest" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected StickyNoteUploadNotesRequest() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="StickyNoteUploadNotesRequest" /> class.
        /// </summary>
        /// <param name="syncId">syncId.</param>
        /// <param name="notes">notes.</param>
        public StickyNoteUploadNotesRequest(string syncId = default(string), List<StickyNoteItem> notes = default(List<StickyNoteItem>))
        {
            this.SyncId = syncId;
            this.Notes = notes;
        }
        
        /// <summary>
        /// Gets or Sets SyncId
        /// </summary>
        [DataMember(Name="syncId", EmitDefaultValue=false)]
        public string SyncId { get; set; }

        /// <summary>
        /// Gets or Sets Notes
        /// </summary>
        [DataMember(Name="notes", EmitDefaultValue=false)]
        public List<StickyNoteItem> Notes { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class StickyNoteUploadNotesRequest {\n");
            sb.Append("  SyncId: ").Append(SyncId).Append("\n");
            sb.Append("  Notes: ").Append(Notes).Append("\n");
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
            return this.Equals(input as StickyNoteUploadNotesRequest);
        }

        /// <summary>
        /// Returns true if StickyNoteUploadNotesRequest instances are equal
        /// </summary>
        /// <param name="input">Instance of StickyNoteUploadNotesRequest to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(StickyNoteUploadNotesRequest input)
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
                    this.Notes == input.Notes ||
                    this.Notes != null &&
                    input.Notes != null &&
                    this.Notes.SequenceEqual(input.Notes)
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
                if (this.Notes != null)
                    hashCode = hashCode * 59 + this.Notes.GetHashCode();
                return hashCode;
            }
        }
    }
}
